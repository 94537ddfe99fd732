# Stand-in for Elephant's DDZ command script.
