# Stand-in for Elephant's Parapet command script.
