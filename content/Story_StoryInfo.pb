-
s7601
Provisions :
KnightKnight¢ç