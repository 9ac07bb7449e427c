
s01_002Heard of the dungeon2
	s7601_001Find a potionBë	s7601_002.
	s7601_002	Find meatB¹	s7601_003
	s7601_003Provided