# Stand-in for Elephant's Truss command script.
