/*
 * Stores an untyped object as Info only when it is a T, and returns whether it was stored.
 */
namespace EditorSupporter.SavableEngineData
{
    public interface IInfoHolder<T>
    {
        protected T Info { get; set; }
        public bool trySetInfo(object source)
        {
            if (source is T info)
            {
                Info = info;
                return true;
            }
            return false;
        }
    }
}
