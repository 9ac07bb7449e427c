(×:Amulet of vigour	 j
Vigour +1.*Ø:Amulet of guard	 jEndurance +1.(Ù:Amulet of haste	 jAgility +1.&Ú:Amulet of wits	 j
Wisdom +1.0á:Shield bash jBashes with the shield.