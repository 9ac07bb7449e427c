'
m01
The hermit :
HermitHermit