%á9Rally jRallies the party.ê.à9Grab jGrabs a foe, then throws it.ê5â9Finisher jStrikes, then finishes the foe.ê•?Fangs
 