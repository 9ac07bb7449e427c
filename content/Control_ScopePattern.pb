
ControlParty