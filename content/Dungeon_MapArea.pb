¥…=
dungeon_b1¦…=
dungeon_b2Ã…=dungeon_b3aÄ…=dungeon_b3bÍ…=dungeon_b4aÎ…=dungeon_b4b