.
デバッグ状態追加 AddStatusByDebug