
c01_001Taught