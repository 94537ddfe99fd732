# Stand-in for Elephant's MZ command script.
