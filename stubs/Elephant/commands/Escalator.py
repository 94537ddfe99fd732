# Stand-in for Elephant's Escalator command script.
