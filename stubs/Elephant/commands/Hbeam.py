# Stand-in for Elephant's Hbeam command script.
