4
w01_001A wanderer on the floor2
world_wanderer