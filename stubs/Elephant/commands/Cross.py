# Stand-in for Elephant's Cross command script.
