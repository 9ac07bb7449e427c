/*
 * An item lot that can also be filled.
 */
namespace Quabetro.Protocol
{
    public interface IDispenser: IItemLot
    {
        void Fill();
    }
}
