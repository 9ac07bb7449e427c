5×:Amulet of vigour	 b
ItemVigourjHealth +10.3Ø:Amulet of guard	 b	ItemGuardjDefense +5.9Ù:Amulet of haste	 b	ItemHastejMoves 20% faster.BÚ:Amulet of wits	 bItemWitsjSkills cool down 20% sooner.0á:Shield bash jBashes with the shield.Bìå¤§å›å¾©ç“¶ (:Item_DrinkLargejHeals much health.€
3É>
Long sword
 jA longer, heavier sword.€0Ê>
Chain mail jLinked rings of iron.€