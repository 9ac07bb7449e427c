
c01Tricks of the trade