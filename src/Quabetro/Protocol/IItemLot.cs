/*
 * Exposes three settable integer lot values: Prob, Lottery and Fixed.
 */
namespace Quabetro.Protocol
{
    public interface IItemLot
    {
        int Prob { get; set; }

        int Lottery { get; set; }

        int Fixed { get; set; }
    }
}
