# Stand-in for Elephant's Auditorium command script.
