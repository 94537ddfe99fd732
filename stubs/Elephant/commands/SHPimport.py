# Stand-in for Elephant's SHPimport command script.
