
NoneNone