/*
 * Control over a point's parts: separate enable and disable calls, plus a Process method that
 * takes an isEnable flag.
 */
namespace Quabetro.Dungeon.ObjectGroup
{
    /// <summary>
    /// 部品を含めたObjectPointの操作を行うインターフェース
    /// </summary>
    public interface ISubControl
    {
        void EnableObjects();
        void DisableObjects();
        void Process(bool isEnable);
    }
}
