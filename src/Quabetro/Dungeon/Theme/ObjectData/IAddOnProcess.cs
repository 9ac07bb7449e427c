/*
 * Runs an add-on step on data of type T, and can dump a debug map.
 */
namespace Quabetro.Dungeon.Theme.ObjectData
{
    /// <summary>
    /// 設置されたという位置が決まった時に行う処理群
    /// </summary>
    public interface IAddOnProcess<T>
    {
        void AddOnProcess(T data);
        void DumpDebugTmxMap(IDungeonGenerator Map);
    }
}
