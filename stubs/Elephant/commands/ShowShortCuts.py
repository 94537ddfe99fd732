# Stand-in for Elephant's ShowShortCuts command script.
