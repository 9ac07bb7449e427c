	
Default