
NoneNone.
Control_SwordWeaponActionBControl_Slash3
Control_SwordUseItemSlotBControl_UseItemSlot:
UseActionSkillInSkillSlot:AutoBControl_UseSkillSlot