¡ş
dump_pattern_room