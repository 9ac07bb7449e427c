
System:PlayerSystem:Player4
System:PlayerPartyMemberSystem:PlayerPartyMember
System:BossSystem:Boss
System:EliteSystem:Elite(
DebugStatus001[デバッグ]無敵(