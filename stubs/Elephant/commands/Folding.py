# Stand-in for Elephant's Folding command script.
