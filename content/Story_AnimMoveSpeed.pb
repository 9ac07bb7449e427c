
WalkмлL=