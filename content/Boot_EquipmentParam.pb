Ã>
ºControl_SwordÆ>@©FºControl_HandªF«F¬F­F®F