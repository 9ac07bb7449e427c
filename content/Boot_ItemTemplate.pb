None+ë	å›å¾©ç“¶ (jHeals some health.'Ã>Short sword
 jA plain sword.'Æ>Leather armor jPlain armor.©FBare right hand
 ªFBare left hand «FNo helm ¬FNo gauntlets ­FNo chest armor ®FNo leg armor 