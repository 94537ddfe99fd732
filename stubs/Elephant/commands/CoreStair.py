# Stand-in for Elephant's CoreStair command script.
