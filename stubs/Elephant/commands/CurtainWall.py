# Stand-in for Elephant's CurtainWall command script.
