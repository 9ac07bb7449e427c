namespace Game
{
    /// <summary>
    /// エネミー、アイテムなどのモデルに割り振られる
    /// ユニークなIDを表現するクラス
    /// </summary>
    public class UniqueId : IReadOnlyUniqueId
    {
        // 初期値
        public const int DEFAULT_VALUE = 0;
        /// <summary>
        /// 値が有効かをチェックする
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static bool IsValid(int id) => id > 0;

        /// <summary>
        /// Zero or any negative value counts as unset, because only values above zero pass IsValid.
        /// </summary>
        public int Value { get; private set; } = DEFAULT_VALUE;
        /// <summary>
        /// Negative values are reported as DEFAULT_VALUE here, while Value itself still returns
        /// them unchanged.
        /// </summary>
        public int ValueOrDefault => Valid ? Value : DEFAULT_VALUE;

        public UniqueId(int figureId = DEFAULT_VALUE)
        {
            // No check is made here, so an invalid id can be stored and is only caught later
            // through Valid.
            Set(figureId);
        }

        /// <summary>
        /// 値が等しいかを確認する
        /// </summary>
        /// <param name="figureId"></param>
        /// <returns></returns>
        public bool Match(int figureId) => Value == figureId;

        /// <summary>
        /// 値を指定する
        /// </summary>
        /// <param name="figureId"></param>
        public void Set(int figureId) => Value = figureId;

        /// <summary>
        /// 値をクリアする
        /// </summary>
        public void Clear() => Value = DEFAULT_VALUE;

        /// <summary>
        /// 現在の値が有効かどうかを判定する
        /// </summary>
        public bool Valid => IsValid(Value);

        /// <summary>
        /// メモリを割り当てて自身のコピーを返す
        /// </summary>
        /// <returns></returns>
        public UniqueId Clone() => new UniqueId(Value);
    }
}
