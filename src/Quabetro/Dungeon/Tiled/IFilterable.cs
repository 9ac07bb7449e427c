/*
 * Filters using an untyped parameter; IFilterableByStageId takes a stage id instead.
 */
namespace Quabetro.Dungeon.Tiled
{
    public interface IFilterable
    {
        void Filtering(object param);
    }
}
