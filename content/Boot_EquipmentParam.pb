Ã>
ºControl_SwordÊSwordÆ>@©FªF«F¬F­F®F