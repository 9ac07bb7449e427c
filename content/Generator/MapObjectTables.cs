// The map objects' master data (host/Program.cs MapObjects, content/tmx): the interactions that floor 3's door and the
// objects of floors 4 and 5 carry (InteractionEntity.Type), each acting on its gimmick; the observing mode's input map;
// the hermit's story (his talk is content/scenario/MapObject.tsv).
using System.Linq;
using Game;
using Master;

public static partial class Program
{
    static partial void MapObjectTables()
    {
        Write("MapObject", "InteractionInfo", new (string Key, string Name)[]
        {
            ("OpenDoor", "開ける"), ("ActGimmick", "動かす"), ("JumpMove", "跳ぶ"), ("LookingRoom", "覗く"), ("SpatialMove", "飛び降りる"), ("TalkToNpc", "話す"),
        }.Select(i => new InteractionInfo { Key = i.Key, DisplayName = i.Name, LimitDistance = 2f, ActionSkillId = "Control_ActGimmick" }));
        // Observing (the view spot's ObserveGimmick: Player.OperationMode.ObservationCamera) ends on cancel, the pad's east.
        Write("MapObject", "InputKeyMapping", new[] { new InputKeyMapping { Id = "ObservationCamera", Layer = "ObservationCamera", ActionName = "Cancel", BindingTypeId = "East", CustomAction = "Cancel" } });
        Write("MapObject", "InputMapDefaultLayer", new[] { new InputMapDefaultLayer { Id = "ObservationCamera", Layers = { "ObservationCamera" } } });
        // The hermit of floor 5 (Tiled Npc, actor "Hermit") talks once the player has come up to him (the event trigger before
        // him, "ReachedPlace,Hermit", gives him his talk m01_hermit).
        Write("MapObject", "StoryInfo", new[] { new StoryInfo { Id = "m01", Title = "The hermit", Type = StoryInfo.Types.Type.Common, DefaultStart = true,
            ActorInfos = { new ActorInfo { ActorKey = "Hermit", Name = "Hermit" } } } });
        Write("MapObject", "StoryNodeInfo", new[] { new StoryNodeInfo { Id = "m01_001", Title = "Met the hermit", NarrativeEvents =
        {
            new NarrativeEvent { Type = NarrativeEvent.Types.Type.OnReachPlace, Param = { Key = "Hermit" },
                Cmds = { new NarrativeCmdCode { Type = NarrativeCmdCode.Types.Type.ActorScOverwrite, Key = "Hermit", Val = "m01_hermit" } } },
        } } });
    }
}
