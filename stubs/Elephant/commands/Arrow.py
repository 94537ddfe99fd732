# Stand-in for Elephant's Arrow command script.
