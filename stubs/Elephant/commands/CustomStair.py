# Stand-in for Elephant's CustomStair command script.
