
s01_002Heard of the dungeonP
	s7601_001Find a potion2
	Barkeepers01_barkeeperBë	s7601_002.
	s7601_002	Find meatB¹	s7601_003
	s7601_003Provided