
NoneNone,
Control_SwordWeaponActionBCombatSlash3
Control_SwordUseItemSlotBControl_UseItemSlot0
Control_SwordAvoidanceActionBControl_Roll0
Control_SwordInteractionBControl_Interact:
UseActionSkillInSkillSlot:AutoBControl_UseSkillSlot2
Control_HandUseItemSlotBControl_UseItemSlot/
Control_HandAvoidanceActionBControl_Roll/
Control_HandInteractionBControl_Interact