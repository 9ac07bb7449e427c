/*
 * Gives an implementer a settable integer Id.
 */
namespace Quabetro.Dungeon.Tiled {
    public interface IId {
        int Id { get; set; }
    }
}
