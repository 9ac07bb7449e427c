I
s7601
Provisions :
KnightKnight¢ç:
	Barkeeper	Barkeeper’çN
sto9999Scenario command test:
MerchantMerchant„ç:
CookCook‚ç