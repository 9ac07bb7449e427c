K
s01_barkeeper"s01_001*
s01_godown2s01_002:	LeftTheBarkeeper

s01_cook=
s7601_barkeeper2	Barkeeper@2Knight"s01_barkeeper
s7601_trade
sc9999_commands