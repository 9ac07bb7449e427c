:ã	Camp hash 	j&Whatever was at hand, cooked together.>æHunter's stew 	XŠ9j#A stew with a hunter's trick in it.:Š9
Fire slash j"A slash that feeds the foe's fire.