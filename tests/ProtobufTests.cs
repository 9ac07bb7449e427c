/*
 * Checks that a populated HomeModel survives Dump and ParseFrom with every field intact and
 * identical bytes, and that ParseFrom throws InvalidProtocolBufferException on truncated input.
 */
using System.Linq;
using Game;
using Google.ProtocolBuffers;
using Xunit;

// The save-file path of the game: HomeModel.Dump, then HomeModel.ParseFrom(byte[]) (StateSerializer).
public class ProtobufTests
{
    /// <summary>
    /// Builds one model that uses scalars, a repeated int field, nested message lists and an enum,
    /// so one round trip exercises each kind of field.
    /// </summary>
    static HomeModel Sample()
    {
        var home = HomeModel.CreateInstance();
        home.NextFigureHid = 4;
        home.PlayerFigureHid = 1;
        home.PartyFigureHids.AddRange(new[] { 2, 3 });
        home.PlayedSeconds = 3600;
        home.InputActionBindings.Add(new InputActionBinding { ActionName = "Decide", BindingTypeId = "Keyboard", BindingPath = "<Keyboard>/enter" });
        // The non-ASCII node id checks that strings round-trip through UTF-8 encoding.
        home.StoryProgress.Stories.Add(new Story { Id = "main", State = Story.Types.State.InProgress, NodeIds = { "n1", "分岐2" } });
        home.StoryProgress.Stories.Add(new Story { Id = "side", State = Story.Types.State.End, NodeIds = { "s1" } });
        return home;
    }

    [Fact]
    public void HomeModelRoundTripsThroughDumpAndParseFrom()
    {
        byte[] bytes = Sample().Dump();
        var back = HomeModel.ParseFrom(bytes);

        // Comparing a tuple checks all three scalars in one assertion.
        Assert.Equal((4, 1, 3600), (back.NextFigureHid, back.PlayerFigureHid, back.PlayedSeconds));
        Assert.Equal(new[] { 2, 3 }, back.PartyFigureHids);
        Assert.Equal("<Keyboard>/enter", back.InputActionBindings.Single().BindingPath);
        Assert.Equal(new[] { Story.Types.State.InProgress, Story.Types.State.End }, back.StoryProgress.Stories.Select(s => s.State));
        Assert.Equal(new[] { "n1", "分岐2" }, back.StoryProgress.Stories[0].NodeIds);
        // Dumping the parsed copy again must give the same bytes, so nothing was dropped or added.
        Assert.Equal(bytes, back.Dump());
    }

    [Fact]
    public void TruncatedMessageIsRefused()
    {
        byte[] bytes = Sample().Dump();
        // Cut inside the last nested story, and inside the first field.
        Assert.Throws<InvalidProtocolBufferException>(() => HomeModel.ParseFrom(bytes[..^1]));
        Assert.Throws<InvalidProtocolBufferException>(() => HomeModel.ParseFrom(bytes[..1]));
    }
}
