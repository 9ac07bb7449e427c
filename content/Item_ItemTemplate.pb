(×:Amulet of vigour	 j
Vigour +1.*Ø:Amulet of guard	 jEndurance +1.(Ù:Amulet of haste	 jAgility +1.&Ú:Amulet of wits	 j
Wisdom +1.