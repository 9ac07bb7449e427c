using System.Linq;
using Game;
using Google.ProtocolBuffers;
using Xunit;

// Save-file path of the game (Dump, then ParseFrom(byte[])). Game.HomeModel does not build yet
// (its interfaces need UniRx and Unity), so this goes through StoryProgress, the HomeModel field
// that builds: a repeated nested Story, each with a string, an enum and a repeated string.
public class ProtobufTests
{
    static StoryProgress Sample()
    {
        var progress = StoryProgress.CreateInstance();
        progress.Stories.Add(new Story { Id = "main", State = Story.Types.State.InProgress, NodeIds = { "n1", "分岐2" } });
        progress.Stories.Add(new Story { Id = "side", State = Story.Types.State.End, NodeIds = { "s1" } });
        return progress;
    }

    [Fact]
    public void StoryProgressRoundTripsThroughDumpAndParseFrom()
    {
        byte[] bytes = Sample().Dump();
        var back = StoryProgress.ParseFrom(bytes);

        Assert.Equal(new[] { "main", "side" }, back.Stories.Select(s => s.Id));
        Assert.Equal(new[] { Story.Types.State.InProgress, Story.Types.State.End }, back.Stories.Select(s => s.State));
        Assert.Equal(new[] { "n1", "分岐2" }, back.Stories[0].NodeIds);
        Assert.Equal(new[] { "s1" }, back.Stories[1].NodeIds);
        Assert.Equal(bytes, back.Dump());
    }

    [Fact]
    public void TruncatedMessageIsRefused()
    {
        byte[] bytes = Sample().Dump();
        // Cut inside the last story, and inside the first one.
        Assert.Throws<InvalidProtocolBufferException>(() => StoryProgress.ParseFrom(bytes[..^1]));
        Assert.Throws<InvalidProtocolBufferException>(() => StoryProgress.ParseFrom(bytes[..5]));
    }
}
