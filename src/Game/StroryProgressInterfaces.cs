/*
 * Read-only story progress: a list of stories, each with an id, a state and node ids.
 */
using System.Collections.Generic;

namespace Game
{
    public interface IReadOnlyStory
    {
        string Id { get; }
        Story.Types.State State { get; }
        List<string> NodeIds { get; }
    }

    public interface IReadOnlyStoryProgress
    {
        List<IReadOnlyStory> Stories { get; }
    }
}
