# Stand-in for Elephant's 3DTruss command script.
