/*
 * Exposes one settable text string.
 */
namespace Quabetro.Protocol
{
    public interface IMessageText
    {
        string Text { get; set; }
    }
}
