# Stand-in for Elephant's Stair command script.
