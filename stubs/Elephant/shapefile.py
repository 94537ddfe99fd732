# Stand-in for Elephant's shapefile module.
