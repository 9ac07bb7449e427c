
s01_002Heard of the dungeonP
	s7601_001Find a potion2
	Barkeepers01_barkeeperBë	s7601_002e
	s7601_002	Find meat25
Knights7601_barkeeper
	Barkeepers7601_tradeB¹	s7601_003J
	s7601_003Provided23
Knights01_barkeeper
	Barkeepers7601_trade 
sto9999_001Scenario commands