# Stand-in for Elephant's Sliding command script.
