5◊:Amulet of vigour	 b
ItemVigourjHealth +10.ê3ÿ:Amulet of guard	 b	ItemGuardjDefense +5.ê9Ÿ:Amulet of haste	 b	ItemHastejMoves 20% faster.êB⁄:Amulet of wits	 bItemWitsjSkills cool down 20% sooner.ê0·:Shield bash jBashes with the shield.êBÏÂ§ßÂõûÂæ©Áì∂ (:Item_DrinkLargejHeals much health.Ä
ê3…>
Long sword
 jA longer, heavier sword.Äê0 >
Chain mail jLinked rings of iron.Äê4€:Charm of vigour	 b
ItemVigourjHealth +10.ê5‹:Talisman of guard	 b	ItemGuardjDefense +5.ê$Î:Stout heart jHealth +10.ê