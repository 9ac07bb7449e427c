Ã>
ºControl_SwordÊSwordÆ>@©FºControl_HandªF«F¬F­F®F