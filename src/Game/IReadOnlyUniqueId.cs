/*
 * Read-only id with a match test, a validity flag and a Clone that returns a UniqueId.
 */
namespace Game
{
    public interface IReadOnlyUniqueId
    {
        int Value { get; }
        int ValueOrDefault { get; } // プレイヤーキャラクターならここから無効化
        
        bool Match(int figureId);
        bool Valid { get; }

        UniqueId Clone();

    }
}
