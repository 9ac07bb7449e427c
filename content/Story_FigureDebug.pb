.
デバッグ状態追加 AddStatusByDebug'
フィギュア生成 CreateFigure