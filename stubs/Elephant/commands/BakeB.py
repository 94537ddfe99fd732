# Stand-in for Elephant's BakeB command script.
