# Stand-in for Elephant's ArrayBetween command script.
