namespace Quabetro.Dungeon.Theme.ObjectData
{
    /// <summary>
    /// Dungeon のテーマとして置き換えられている情報
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public interface IThemeReplaceable<T>
    {
        /// <summary>
        /// 差し替え
        /// </summary>
        /// <param name="targetType"></param>
        void Replace(T targetType);
    }
}
