# Stand-in for Elephant's CHP command script.
