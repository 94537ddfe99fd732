# Stand-in for Elephant's CreateContour command script.
