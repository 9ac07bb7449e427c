'
エリア読み込みLoadDungenArea