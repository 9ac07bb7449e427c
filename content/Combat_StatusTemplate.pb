
DyingDying

NoItemDrop
NoItemDrop.
LeaveFromWorldOnDeathLeaveFromWorldOnDeath

Invincible
Invincible( 
DamageInvalidDamageInvalid(
BurningBurning$
CombatLastStandCombatLastStand(
CollaboOwnerCollaboOwner0"
CollaboPartnerCollaboPartner0