á:Shield bashë:Stout heartJ
ItemVigour