# Stand-in for Elephant's Swing command script.
