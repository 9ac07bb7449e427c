/*
 * Picks which stories play on a map stage and runs their narrative events, commands and conditions
 * against the shared story progress. Initialize fixes the static Seed first. GetStoryNodesByMap
 * then draws in-progress stories from lottery tables with a PCG generator seeded from it, so the
 * same Seed and the same story states give the same draws. The ExecuteEvent and ExecEvent entry
 * points wrap their argument in an event parameter and hand it to executeEvent. executeEvent
 * gathers the events on every in-progress story's current node and runs the commands of the
 * matching ones through doExecute, which changes story state through Story and progression through
 * Home; MatchConds reads that same state back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ch.sycoforge.Decal.Extensions;
using Cysharp.Threading.Tasks;
using Quabetro.Dungeon;
using Quabetro.Middleware;
using Quabetro.Scenario;
using Game;
using Master;
using PCGSharp;
using Debug = UnityEngine.Debug;

public class Narrative
{
    private class NarrativeException : System.Exception
    {
        public NarrativeException(string msg) : base(msg)
        {

        }
    }

    /// <summary>
    /// Holds the per-story state and current nodes that every draw, command and condition in this
    /// class reads or changes.
    /// </summary>
    public StoryProgressManager Story = new ();

    /// <summary>
    /// Static, so the value outlives any one Narrative instance; zero means "not yet chosen" and is
    /// replaced in Initialize.
    /// </summary>
    public static int Seed = 0;

    /// <summary>
    /// Static override for GetStoryNodesByMap: while it is non-empty, the lottery is skipped and
    /// only this story node info is returned.
    /// </summary>
    public static string StoryNodeInfoNodeId;
    
    /// <summary>
    /// Call before drawing stories, because every lottery generator is built from Seed; a Seed
    /// already set to non-zero is kept as it is.
    /// </summary>
    public void Initialize(List<Game.Story> stories)
    {
        if (Seed == 0)
        {
            // The dungeon debug seed takes priority over a random one; a random seed is drawn only
            // if this is still zero.
            Seed = Quabetro.Dungeon.DungeonGenerator.DebugSeed;
        }

        if (Seed == 0)
        {
            Debug.Log($"[{GetType()}] Narrative.Seed が設定されていないため、ランダム設定する");
            Seed = Pcg.Default.Next();
        }
        
        Debug.Log($"[{GetType()}] Narrative.Seed が {Seed} に設定された");
        
        Story.Initialize(stories);
    }
    
    /// <summary>
    /// Returns one StoryNode per drawn story, Ensemble draws first and then Common, or a single
    /// node when the debug override is set.
    /// </summary>
    public IEnumerable<StoryNode> GetStoryNodesByMap(Master.MapStage map)
    {
        //ワープ、また名前付きボタン製作場所から来た場合のデバッグ処理。
        //自由歩行中にNarrativeが消されれるのを防ぎつつ、デバッグ時にシチュエーション情報を確認する用
        if(!Narrative.StoryNodeInfoNodeId.IsNullOrEmpty()){
            // The debug path returns early, so the play-time event below is not fired on this
            // path.
            Debug.Log($"[{GetType()}] デバッグシチュエーション {Narrative.StoryNodeInfoNodeId} のストーリー確認");
            var storyNodeInfo = Game.G.FindStoryNodeInfoById(Narrative.StoryNodeInfoNodeId);
            // Builds the node straight from the looked-up info, without consulting Story's current
            // node.
            var storyNode = new StoryNode { Type = storyNodeInfo.StoryInfo.Type, ScreenPlay = storyNodeInfo.SituationActors };
            return new List<StoryNode> { storyNode };
        }

        Debug.Log($"[{GetType()}] ステージ {map.Id} のストーリーを抽選");
        var storyInfos = getRandomInProgressStories(map);
        // Select is lazy: each node's ScreenPlay is read from Story only when the caller
        // enumerates the result, which happens after executeEventReachPlayTime has run its
        // commands. The list of stories itself is fixed already.
        var nodes = storyInfos.Select(v => new StoryNode
        {
            Type = v.Type,
            ScreenPlay = Story.GetStoryCurrentNode(v.Id).SituationActors
        });
        
        executeEventReachPlayTime();
        return nodes;
    }

    /// <summary>
    /// Concatenates the Ensemble and Common draws for the stage, in that order.
    /// </summary>
    private List<StoryInfo> getRandomInProgressStories(MapStage map)
    {
        var stories = new List<StoryInfo>();
        
        stories.AddRange(getRandomInProgressStoriesByType(map.Id, StoryInfo.Types.Type.Ensemble, map.EnsembleStory));
        stories.AddRange(getRandomInProgressStoriesByType(map.Id, StoryInfo.Types.Type.Common, map.CommonStory));

        foreach (var storyInfo in stories)
        {
            Debug.Log($"[{GetType()}] {storyInfo.Id}({Story.GetStoryCurrentNode(storyInfo.Id).Id}) が抽選された (seed={Seed})");
        }
        return stories;
    }

    /// <summary>
    /// info holds three values: base count, extra count and lottery id. A missing or invalid list
    /// yields no stories, and any length other than three throws.
    /// </summary>
    private List<StoryInfo> getRandomInProgressStoriesByType(int mapId, StoryInfo.Types.Type type, List<int> info)
    {
        var result = new List<StoryInfo>();
        if (!info.Valid())
        {
            return result;
        }

        if (info.Count != 3)
        {
            throw new NarrativeException($"{mapId} の {type} データ形式が正しくない: {string.Join(", ", info)}");
        }

        int count = info[0];
        int extraCount = info[1];
        int lottoId = info[2];
        
        // A fresh generator on the same Seed for each call, so the Ensemble and Common draws start
        // from the same random sequence and repeat on every call with the same Seed.
        var pcg = new Pcg(Seed);
        // The range handed to NextInts runs from count up to count + extraCount + 1. For info [2,
        // 1, 7] the bounds are 2 and 4, drawn from lottery 7.
        var drawCount = pcg.NextInts(1, count, count + extraCount + 1)[0];
        var lott = G.FindStoryLottById(lottoId);
        // Counts every rejected pick (duplicate or not in progress) over the whole loop, not
        // consecutive ones.
        int retryLimit = 0;
        while (result.Count < drawCount)
        {
            var storyInfo = lott.GetStoryInfo(pcg);
            if (!result.Contains(storyInfo) && Story.IsStoryInState(storyInfo.Id, Game.Story.Types.State.InProgress))
            {
                result.Add(storyInfo);
            }
            else
            {
                retryLimit++;
                // After 101 rejections the loop stops and returns fewer stories than drawCount
                // rather than spinning forever when too few lottery stories are in progress.
                if (retryLimit > 100)
                {
                    Logger.LogWarning(
                        $"{mapId} の抽選ロット {lott.Id} で進行中の {type} ストーリーが {drawCount} 未満だった," +
                        $" {result.Count} 個しか抽選されなかった");
                    break;
                }
            }
        }
        
        return result;
    }

    public void ExecuteEventGoToNextFloor()
    {
        executeEvent(NarrativeEvent.Types.Type.OnGoToNextFloor);
    }

    /// <summary>
    /// Each wrapper fills one field of an empty parameter (Key, Id, Amount or Tags), which the
    /// event's CanTriggerBy check is then given.
    /// </summary>
    public void ExecuteEventReachPlace(string placeId)
    {
        var param = NarrativeEvent.Types.Param.CreateEmpty();
        param.Key = placeId;
        executeEvent(NarrativeEvent.Types.Type.OnReachPlace, param);
    }

    public void ExecuteEventReachLevel(int level)
    {
        var param = NarrativeEvent.Types.Param.CreateEmpty();
        param.Amount = level;
        executeEvent(NarrativeEvent.Types.Type.OnReachLevel, param);
    }

    public void ExecuteEventStorySetNode(string storyNodeId)
    {
        var param = NarrativeEvent.Types.Param.CreateEmpty();
        param.Key = storyNodeId;
        executeEvent(NarrativeEvent.Types.Type.OnStorySetNode, param);
    }

    public void ExecuteEventActGimmick(HashSet<string> tags)
    {
        var param = NarrativeEvent.Types.Param.CreateEmpty();
        param.Tags.AddRange(tags);
        executeEvent(NarrativeEvent.Types.Type.OnActGimmick, param);
    }
    
    public void ExecuteEventOnGetItem(int itemTemplateId)
    {
        var param = NarrativeEvent.Types.Param.CreateEmpty();
        param.Id = itemTemplateId;
        executeEvent(NarrativeEvent.Types.Type.OnGetItem, param);
    }

    public void ExecuteEventUseItem(int itemTemplateId)
    {
        var param = NarrativeEvent.Types.Param.CreateEmpty();
        param.Id = itemTemplateId;
        // Amount is the player's running total under the key "ConsumeItem_" plus the id, for
        // example "ConsumeItem_42" for item 42, not a per-use count.
        param.Amount = Home.Info.GameProgression.PlayerProgression.GetAmount($"ConsumeItem_{itemTemplateId}");
        executeEvent(NarrativeEvent.Types.Type.OnUseItem, param);
    }

    public void executeEventReachPlayTime()
    {
        executeEvent(NarrativeEvent.Types.Type.OnReachPlayTime);
    }
    /// <summary>
    /// Key is filled only when the context names a valid figure. Of the interaction keys, only the
    /// stripping one fires an event; any other does nothing.
    /// </summary>
    public void ExecEventInteraction(InteractionContext context)
    {
        var param = NarrativeEvent.Types.Param.CreateEmpty();
        if (UniqueId.IsValid(context.FigureId))
        {
            var figure = Field.Instance.GetFigure(context.FigureId);
            param.Key = figure.Template.CustomParamId;
        }
        
        //剥取イベント
        if (context.InteractionKey == "StrippedFromDeadBody")
        {
            executeEvent(NarrativeEvent.Types.Type.OnStripping, param);
        }
    }

    public void ExecEventReceiveDamageFromPlayer(string actorKey)
    {
        var param = NarrativeEvent.Types.Param.CreateEmpty();
        param.Key = actorKey;
        executeEvent(NarrativeEvent.Types.Type.OnReceiveDamageFromPlayer, param);
    }
    
    /// <summary>
    /// Without a GameMaster instance there are no in-progress stories to read, so the call is a
    /// no-op. Passing no parameter leaves param null for CanTriggerBy.
    /// </summary>
    private void executeEvent(NarrativeEvent.Types.Type type, NarrativeEvent.Types.Param param = null)
    {
        List<NarrativeEvent> events = new List<NarrativeEvent>();
        if (GameMaster.Instance == null)
        {
            //GameMaster.Instance == null のときいずれも存在しないので何もしない
            return;
        }

        // All events are collected before any command runs, so commands that move a story to a new
        // node do not change which events fire in this call.
        foreach (var info in GameMaster.ActorAll.InProgressStoryInfos)
        {
            var node = Story.GetStoryCurrentNode(info.Id);
            events.AddRange(node.NarrativeEvents);
        }

        foreach (var ev in events.Where(ev => ev.Type == type && ev.CanTriggerBy(param)))
        {
            log($"マップイベント {type}");
            Execute(ev.Cmds);
        }
    }

    public void Execute(List<NarrativeCmdCode> codes)
    {
        foreach (var code in codes)
        {
            doExecute(code);
        }
    }

    public void Execute(params NarrativeCmdCode[] codes)
    {
        foreach (var code in codes)
        {
            doExecute(code);
        }
    }
    
    /// <summary>
    /// Runs one command. PlayScenario hands this same method to the scenario player, so commands
    /// issued by a scenario come back through this dispatcher.
    /// </summary>
    private void doExecute(NarrativeCmdCode code)
    {
        bool isStoryState =  code.Type == NarrativeCmdCode.Types.Type.StorySetNode;
        isStoryState |=  code.Type == NarrativeCmdCode.Types.Type.StoryLock;
        isStoryState |=  code.Type == NarrativeCmdCode.Types.Type.StoryUnlock;
        isStoryState |=  code.Type == NarrativeCmdCode.Types.Type.StoryEnd;
        isStoryState |=  code.Type == NarrativeCmdCode.Types.Type.MultiEnding;
        
        // The stage check turns the id into text and matches a substring; it applies only to the
        // five story-state command types gathered above.
        if (isStoryState && Quabetro.Middleware.GameMaster.ReadField.Map.CurrentStage.Id.ToString().Contains("10117"))
        {
            //デバッグ用マップを探索しているときは、ストーリーを進行するような挙動をさせない
            Debug.Log($"デバッグ用マップはストーリー系ナラティブコマンドを実行しない: {code.Type}");
                
            return;
        }

        // Amount of zero or below counts as 1, for example Amount -3 applies 1; only the GameProg
        // set, increment and subtract commands use it.
        int amount = code.Amount > 0 ? code.Amount : 1;
        switch (code.Type)
        {
            case NarrativeCmdCode.Types.Type.StorySetNode:
                Story.PushStoryNode(code.Key);
                break;
            case NarrativeCmdCode.Types.Type.StoryLock:
                Story.LockStory(code.Key);
                break;
            case NarrativeCmdCode.Types.Type.StoryUnlock:
                Story.UnlockStory(code.Key);
                break;
            case NarrativeCmdCode.Types.Type.StoryEnd:
                // Ends the story before NextMainStory is asked for a follow-up story on the same
                // key.
                Story.EndStory(code.Key);
                //メイン一本道なら次のストーリーを開始させるための処理
                Story.NextMainStory(code.Key);
                break;
            case NarrativeCmdCode.Types.Type.MultiEnding:
                Story.DecideAndSetMultiStoryEnding(code.Id);
                break;
            case NarrativeCmdCode.Types.Type.GameProgSet:
                Home.Instance.SetGameProgression(code.Key, amount);
                log($"ゲーム進行度[{code.Key}]設定した: {amount}");
                break;
            case NarrativeCmdCode.Types.Type.GameProgInc:
                Home.Instance.IncrementGameProgression(code.Key, amount);
                log($"ゲーム進行度[{code.Key}]増加した: {amount}");
                break;
            case NarrativeCmdCode.Types.Type.GameProgReset:
                Home.Instance.ResetGameProgression(code.Key);
                log($"ゲーム進行度[{code.Key}]リセットした");
                break;
            case NarrativeCmdCode.Types.Type.GameProgSubtract:
                Home.Instance.DecrementGameProgression(code.Key, amount);
                log($"ゲーム進行度[{code.Key}]減少した: {amount}");
                break;
            case NarrativeCmdCode.Types.Type.ActorCanTalk:
                // An unknown actor key skips the command silently; Flag picks between enabling and
                // disabling talk.
                if (Quabetro.Middleware.GameMaster.ActorAll.TryGetActor(code.Key, out var actor))
                {
                    if (code.Flag)
                    {
                        actor.EnableTalk();
                    }
                    else
                    {
                        actor.DisableTalk();
                    }
                }
                break;
            case NarrativeCmdCode.Types.Type.ActorScOverwrite:
                Game.G.OverwriteScenarioOfActorInfoByActorKey(code.Key, code.Val);
                log($"役者 {code.Key} のシナリオを {code.Val} に上書きした");
                break;
            case NarrativeCmdCode.Types.Type.PlayScenario:
                // The scenario is started without awaiting it, so this method returns and later
                // commands run before the scenario finishes.
                GameManager.Ui.ScenarioPlayer
                    .Play(code.Key, doExecute, Home.Info.Player.Position.ToUnity())
                    .ForgetWithErrorHandling();
                break;
            case NarrativeCmdCode.Types.Type.Log:
                Debug.Log($"[{this.GetType()}] Log: \"{code.Key}\"");
                break;
            default:
                // Unhandled command types are logged as errors rather than thrown, unlike unknown
                // condition types in matchCond.
                Logger.LogError($"コマンド実行失敗した: {code.Type} (一部のコマンドはデバッグメニューから実行できない)", $"{GetType()}");
                break;
        }
    }

    /// <summary>
    /// True only if every condition holds; it stops at the first failure, and an empty list returns
    /// true.
    /// </summary>
    public bool MatchConds(List<NarrativeCondCode> codes)
    {
        foreach (var cond in codes)
        {
            if (!matchCond(cond))
            {
                return false;
            }
        }

        return true;
    }    
    
    /// <summary>
    /// Story conditions test state or node by Key. Progression conditions compare the value under
    /// Key with Amount, in player or battle progression. Unknown types throw.
    /// </summary>
    private bool matchCond(NarrativeCondCode code)
    {
        switch (code.Type)
        {
            case NarrativeCondCode.Types.Type.StoryIsUnstarted:
                return Story.IsStoryInState(code.Key, Game.Story.Types.State.Unstarted);
            case NarrativeCondCode.Types.Type.StoryIsInProgress:
                return Story.IsStoryInState(code.Key, Game.Story.Types.State.InProgress);
            case NarrativeCondCode.Types.Type.StoryIsLocked:
                return Story.IsStoryInState(code.Key, Game.Story.Types.State.Locked);
            case NarrativeCondCode.Types.Type.StoryIsEnd:
                return Story.IsStoryInState(code.Key, Game.Story.Types.State.End);
            case NarrativeCondCode.Types.Type.StoryIsSetNode:
                return Story.IsStoryAtNode(code.Key);
            case NarrativeCondCode.Types.Type.StoryHasNode:
                return Story.IsStoryHasNode(code.Key);
            case NarrativeCondCode.Types.Type.PlayerProgGtr:
                return Home.Info.GameProgression.PlayerProgression.IsGreaterThan(code.Key, code.Amount);
            case NarrativeCondCode.Types.Type.PlayerProgGtrEq:
                return Home.Info.GameProgression.PlayerProgression.IsGreaterThanOrEqual(code.Key, code.Amount);
            case NarrativeCondCode.Types.Type.PlayerProgEq:
                return Home.Info.GameProgression.PlayerProgression.IsEqual(code.Key, code.Amount);
            case NarrativeCondCode.Types.Type.PlayerProgLssEq:
                return Home.Info.GameProgression.PlayerProgression.IsLessThanOrEqual(code.Key, code.Amount);
            case NarrativeCondCode.Types.Type.PlayerProgLss:
                return Home.Info.GameProgression.PlayerProgression.IsLessThan(code.Key, code.Amount);
            case NarrativeCondCode.Types.Type.BattleProgGtr:
                return Home.Info.GameProgression.BattleProgression.IsGreaterThan(code.Key, code.Amount);
            case NarrativeCondCode.Types.Type.BattleProgGtrEq:
                return Home.Info.GameProgression.BattleProgression.IsGreaterThanOrEqual(code.Key, code.Amount);
            case NarrativeCondCode.Types.Type.BattleProgEq:
                return Home.Info.GameProgression.BattleProgression.IsEqual(code.Key, code.Amount);
            case NarrativeCondCode.Types.Type.BattleProgLssEq:
                return Home.Info.GameProgression.BattleProgression.IsLessThanOrEqual(code.Key, code.Amount);
            case NarrativeCondCode.Types.Type.BattleProgLss:
                return Home.Info.GameProgression.BattleProgression.IsLessThan(code.Key, code.Amount);
            default:
                throw new NarrativeException($"{nameof(code.Type)} が見つからなかった: {code.Type}");
        }
    }

    private void log(string log) => Logger.Log(log, $"{GetType()}");
}
