
s01_002Heard of the dungeon