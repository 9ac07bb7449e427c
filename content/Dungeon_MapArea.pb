¥…=
dungeon_b1¦…=
dungeon_b2