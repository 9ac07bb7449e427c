?
m01_001Met the hermitB$HermitHermit"
m01_hermit