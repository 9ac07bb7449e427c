
CanTalkCan talk1
DebugStatus022[デバッグ]攻撃しない(.
DebugStatus023[デバッグ]戦闘不可(