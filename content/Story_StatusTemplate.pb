
CanTalkCan talk