/*
 * Exposes a settable name for a trap.
 */
namespace Quabetro.Protocol
{
    public interface ITrap
    {
        string Name { get; set; }
    }
}
