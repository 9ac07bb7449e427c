2
s01_barkeeper2s01_002:	LeftTheBarkeeper