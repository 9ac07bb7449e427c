2
s01_barkeeper2s01_002:	LeftTheBarkeeper

s01_cook
s7601_barkeeper