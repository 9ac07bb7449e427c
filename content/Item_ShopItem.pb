
Long swordÉ>0(8
Chain mailÊ>0(8