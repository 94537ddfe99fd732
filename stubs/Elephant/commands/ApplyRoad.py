# Stand-in for Elephant's ApplyRoad command script.
