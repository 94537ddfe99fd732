# Stand-in for Elephant's SpiralStair command script.
