# Stand-in for Elephant's ArrayTree command script.
