/*
 * Exposes a figure's DeathCount and InfightCount as read-only integers.
 */
using Master;

namespace Game
{
    public interface IReadOnlyFigureRecord
    {
        int DeathCount { get; }
        int InfightCount { get; }
    }
}
