(×:Amulet of vigour	 j
Vigour +1.*Ø:Amulet of guard	 jEndurance +1.(Ù:Amulet of haste	 jAgility +1.&Ú:Amulet of wits	 j
Wisdom +1.0á:Shield bash jBashes with the shield.Bìå¤§å›å¾©ç“¶ (:Item_DrinkLargejHeals much health.€
3É>
Long sword
 jA longer, heavier sword.€0Ê>
Chain mail jLinked rings of iron.€