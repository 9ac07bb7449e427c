 
7801
dungeon_b2
dungeon_b2 