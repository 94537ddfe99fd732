# Stand-in for Elephant's Drop2Srf command script.
