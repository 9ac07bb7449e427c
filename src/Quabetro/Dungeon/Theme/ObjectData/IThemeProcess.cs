namespace Quabetro.Dungeon.Theme.ObjectData
{
    /// <summary>
    /// テーマで処理を行うための処理群
    /// </summary>
    public interface IThemeProcess<T>
    {
        /// <summary>
        /// 処理データ
        /// </summary>
        T ProcessData { get; set; }
        /// <summary>
        /// 処理実行
        /// </summary>
        /// <param name="data"></param>
        void DoProcess(T data);
        /// <summary>
        /// 処理前
        /// </summary>
        void BeforeProcess();
        /// <summary>
        /// メイン処理
        /// </summary>
        void MainProcess();
        /// <summary>
        /// 終了処理
        /// </summary>
        void EndProcess();
    }
}
