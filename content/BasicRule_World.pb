“

030_DropItem

030_DropItem

030_DropItem

030_DropItem

030_DropItem

030_DropItem
030_DropItem
030_DropItem
030_DropItem
030_DropItem
030_DropItem
030_DropItemNone040_GetItem040_GetItem041_GetRareItem041_GetRareItem041_GetRareItem