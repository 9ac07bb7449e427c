
B5Startdungeon_b5a 
B5Stairsdungeon_b5b 