å"	
Meat1"	
Herb1