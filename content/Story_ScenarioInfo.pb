K
s01_barkeeper"s01_001*
s01_godown2s01_002:	LeftTheBarkeeper

s01_cook
s7601_barkeeper