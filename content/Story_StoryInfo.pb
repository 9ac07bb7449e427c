5
s7601
Provisions :

Adventurer
Adventurer°ç