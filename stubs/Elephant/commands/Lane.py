# Stand-in for Elephant's Lane command script.
