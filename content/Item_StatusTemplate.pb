"

ItemVigourVigourB
RVigour
	ItemGuardGuardBRGuard"
	ItemHasteHasteBмлL>RHaste
ItemWitsWitsB(млL?RWits