
s01_001Into the dungeon