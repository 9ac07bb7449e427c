/*
 * Exposes a settable flag saying whether the object can be reused.
 */
namespace Quabetro.Protocol
{
    public interface IReuse
    {
        bool Reusable { get; set; }
    }
}
