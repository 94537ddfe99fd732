# Stand-in for Elephant's Spinning command script.
