/*
 * Contract with a single initialization call.
 */
namespace Quabetro.Protocol
{
    public interface IInitializable
    {
        void Init();
    }
}
