/*
 * Adds stage-id filtering on top of IFilter's IsLoser flag.
 */
namespace Quabetro.Dungeon.Tiled
{
    public interface IFilterableByStageId : IFilter
    {
        void Filtering(int stageId);
    }
}
