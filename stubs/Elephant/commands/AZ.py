# Stand-in for Elephant's AZ command script.
