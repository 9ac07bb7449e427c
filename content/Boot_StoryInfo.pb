
s01The first descent 