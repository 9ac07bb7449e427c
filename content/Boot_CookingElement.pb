π(0BMeatù 8
BHerbÅ8
BSaltÂ
ZStew