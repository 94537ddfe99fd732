# Stand-in for Elephant's Handrail command script.
