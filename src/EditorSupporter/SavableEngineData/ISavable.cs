/*
 * Round-trips state of type T: exports it as save data and tries to restore it, reporting success
 * as a bool.
 */
namespace EditorSupporter.SavableEngineData
{
    public interface ISavable<T>
    {
        T GetSaveData();
        bool TrySetData(T data);
    }
}
