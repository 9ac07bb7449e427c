/*
 * Read-only gimmick identity: numeric id, string key and a used flag.
 */
namespace Game
{
    public interface IReadOnlyGimmickData
    {
        int Id { get; }
        string GimmickKey { get; }
        bool Used { get; }
    }

}
