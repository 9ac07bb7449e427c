)
CombatPlanKey<Gamepad>/selectButton5
CombatIgnitionKey<Gamepad>/leftStickPressButton