# Stand-in for Elephant's Elevator command script.
