/*
 * Implementers expose one parameterless Reset method.
 */
namespace Quabetro.Dungeon.Tiled
{
    public interface IResetable
    {
        void Reset();
    }
}
