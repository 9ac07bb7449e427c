/*
 * Exposes a settable skill id string and a settable Prefab string.
 */
namespace Quabetro.Protocol
{
    public interface ISkill
    {
        string Id { get; set; }

        string Prefab { get; set; }
    }
}
