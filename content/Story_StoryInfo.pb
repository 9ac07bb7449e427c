I
s7601
Provisions :
KnightKnight¢ç:
	Barkeeper	Barkeeper’ç