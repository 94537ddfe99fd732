# Stand-in for Elephant's SpaceTruss command script.
