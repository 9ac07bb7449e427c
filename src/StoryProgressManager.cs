/*
 * Tracks each story's progress as a stack of reached node ids plus locked and ended sets, derives
 * one state per story from them, and mirrors every change into save data. Initialize restores from
 * saved stories or resets them all, then pushes any nodes listed in DefaultStoryNodes. Each
 * mutating call that gets past its checks (push, pop, lock, unlock, end, reset) clears the story's
 * actor scenario overwrites and calls updateStoryProgress, which rebuilds the whole saved list and
 * hands it to Home. Pushing a node can cascade into locking, unlocking and ending other stories,
 * and FindScenarioByActorInfo uses the current node to pick an actor's scenario label.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game;

/// <summary>
/// ストーリー進行管理クラス
/// </summary>
public class StoryProgressManager
{
    /// <summary>
    /// Thrown by FindScenarioByActorInfo when no scenario can be produced; being private, it can
    /// only be caught outside this class as Exception.
    /// </summary>
    private class StoryProgressException : Exception
    {
        public StoryProgressException(string msg) : base(msg) {}
    }
    /// <summary>
    /// デバッグ用マップのID
    /// </summary>
    public const int DEBUG_MAP_ID = 10117;

    /// <summary>
    /// デフォルトのストーリーノードのリスト
    /// </summary>
    public static string DefaultStoryNodes;

    /// <summary>
    /// メインストーリーの進行情報を返します
    /// </summary>
    public Master.StoryInfo MainStory
    {
        get
        {
            // Returns the first Main-type story in StoryInfos order that is InProgress, or null; a
            // Locked or ended main story is not returned.
            return Game.G.StoryInfos
                .Where(story => 
                    story.Type == Master.StoryInfo.Types.Type.Main &&
                    IsStoryInState(story.Id, Game.Story.Types.State.InProgress)
                ).FirstOrDefault();
        }
    }

    /// <summary>
    /// ストーリーの進行情報の初期化
    /// </summary>
    /// <param name="stories">セーブデータから復元してくるストーリー進行情報</param>
    public void Initialize(List<Game.Story> stories)
    {
        // With no usable save data every known story is reset, which pushes the default node of
        // each DefaultStart story.
        if (stories.Valid())
        {
            loadSaveData(stories);
        }
        else
        {
            foreach (var story in Game.G.StoryInfos)
            {
                ResetStory(story.Id);
            }
        }

        if (DefaultStoryNodes.IsNullOrEmpty())
        {
            return;
        }

        // Example: "S1: a,b | S2:c" becomes "S1:a,b|S2:c" and pushes S1_a, S1_b and S2_c; entries
        // without a colon are skipped, and text after a second colon is ignored.
        string[] storyLines = DefaultStoryNodes.Replace(" ", string.Empty).Split('|');
        foreach (string storyLine in storyLines)
        {
            if (!storyLine.Contains(':'))
            {
                continue;
            }
            string storyId = storyLine.Split(':')[0];
            string nodes = storyLine.Split(':')[1];
            string[] splitNodes = nodes.Split(',');
            foreach (string node in splitNodes)
            {
                // PushStoryNode ignores nodes already reached and stories already ended, so
                // reapplying defaults over loaded save data only logs warnings for those.
                PushStoryNode(storyId + "_" + node);
            }
        }
    }

    private void loadSaveData(List<Game.Story> stories)
    {
        // Replaces rather than merges the current progress; a story id appearing twice in the save
        // list makes Dictionary.Add throw.
        storyNodes_.Clear();
        lockedStories_.Clear();
        endStories_.Clear();

        foreach(var story in stories)
        {
            switch (story.State)
            {
                case Game.Story.Types.State.Unstarted:
                    // Unstarted entries are dropped, leaving that story with no stack.
                    Logger.LogError("セーブデータの中には未開始ストーリーが入ってしまった", $"{GetType()}");
                    break;
                case Game.Story.Types.State.InProgress:
                    // The stack is filled in saved order, so the last saved id becomes the top
                    // (current) node; this reverses what updateStoryProgress writes.
                    storyNodes_.Add(story.Id, new Stack<string>(story.NodeIds));
                    break;
                // Locked and ended stories keep their stacks, so IsStoryHasNode still sees their
                // nodes and an unlocked story resumes at its top node.
                case Game.Story.Types.State.Locked:
                    storyNodes_.Add(story.Id, new Stack<string>(story.NodeIds));
                    lockedStories_.Add(story.Id);
                    break;
                case Game.Story.Types.State.End:
                    storyNodes_.Add(story.Id, new Stack<string>(story.NodeIds));
                    endStories_.Add(story.Id);
                    break;
                default:
                    Logger.LogError($"不正な Story.State {story.State}", $"{GetType()}");
                    break;
            }
        }
    }

    /// <summary>
    /// ストーリーをリセット（Homeに戻った時）
    /// </summary>
    public void ResetStoryByHome()
    {
        // Common stories reset unless their current node's ResetByHome is false (an unset value
        // resets); other story types reset only when it is neither false nor unset.
        foreach (var storyInfo in GetStoriesByState(Game.Story.Types.State.InProgress))
        {
            Master.StoryNodeInfo storyCurrentNode = GetStoryCurrentNode(storyInfo.Id);
            if (
                storyInfo.Type == Master.StoryInfo.Types.Type.Common && 
                storyCurrentNode.ResetByHome.IsFalse()
            )
            {
                log(string.Concat("無効操作: ResetStoryByHome, ", storyCurrentNode.Id, " はリセットしないノード"));
                continue;
            }
            if (
                storyInfo.Type != Master.StoryInfo.Types.Type.Common && 
                (
                    storyCurrentNode.ResetByHome.IsFalse() ||
                    storyCurrentNode.ResetByHome.IsNone()
                )
            )
            {
                log(string.Concat("無効操作: ResetStoryByHome, ", storyCurrentNode.Id, " はリセットしないノード"));
                continue;
            }
            ResetStory(storyInfo.Id);
        }
    }

    /// <summary>
    /// ストーリー進行度をリセットさせます<br />
    /// カスタム設定でデフォルトノードの進行度を設定出来る
    /// </summary>
    /// <param name="storyId">進行度をリセットさせたいストーリーのID</param>
    public void ResetStory(string storyId)
    {
        validateStory(storyId);

        Master.StoryInfo storyInfo = Game.G.FindStoryInfoById(storyId);

        // Removes every trace of progress first, so the story reads Unstarted until the default
        // node, if any, is pushed.
        lockedStories_.Remove(storyId);
        endStories_.Remove(storyId);
        storyNodes_.Remove(storyId);

        Game.G.ClearOverwriteScenarioOfActorInfoByStoryId(storyId);

        string pushLog = string.Empty;

        // PushStoryNode also runs that node's lock, unlock and end cascades and its narrative
        // event, so a reset can affect other stories.
        if (storyInfo.DefaultStart)
        {
            pushLog = string.Format(", デフォルトノード {0} へ進む", storyInfo.DefaultNode);
            PushStoryNode(storyInfo.DefaultNode.Id);
        }

        // Saves even when nothing was pushed; without DefaultStart this is the only save that
        // records the removal.
        updateStoryProgress();

        log(string.Concat("操作: ResetStory, ", storyId, " をリセットした", pushLog));
    }

    /// <summary>
    /// 進行情報に新たなストーリーノードを追加する
    /// </summary>
    /// <param name="storyNodeId">進行情報に加えたいストーリーノード</param>
    public void PushStoryNode(string storyNodeId)
    {
        // The owning story comes from the node's master data, not from the id text.
        Master.StoryNodeInfo storyNodeInfo = Game.G.FindStoryNodeInfoById(storyNodeId);

        string storyId = storyNodeInfo.StoryInfo.Id;

        if (IsStoryInState(storyId, Game.Story.Types.State.End))
        {
            Logger.LogWarning(string.Concat("無効操作: PushStoryNode, ", storyId, " は終わった"));
            return;
        }

        // A node anywhere in the stack, not only on top, is rejected, so each node appears at most
        // once per story.
        if (IsStoryHasNode(storyNodeId))
        {
            Logger.LogWarning(string.Concat("無効操作: PushStoryNode, ", storyId, " は既に ", storyNodeId,  " に進んでいた"));
            return;
        }

        // The stack is created on first push, which is what moves an Unstarted story to
        // InProgress; pushing onto a Locked story still works, but it stays Locked.
        if (!storyNodes_.ContainsKey(storyId))
        {
            storyNodes_.Add(storyId, new Stack<string>());
        }

        storyNodes_[storyId].Push(storyNodeId);

        Game.G.ClearOverwriteScenarioOfActorInfoByStoryId(storyId);

        updateStoryProgress();

        log(string.Concat("操作: PushStoryNode, ", storyId, " は ", storyNodeId, " に進んだ"));

        // Cascades run after this push is saved, in the order lock, unlock, end, and each one
        // saves again; a story named in both LockStories and UnlockStories ends up unlocked.
        foreach(string lockStoryId in storyNodeInfo.LockStories)
        {
            LockStory(lockStoryId);
        }

        foreach(string unlockStoryId in storyNodeInfo.UnlockStories)
        {
            UnlockStory(unlockStoryId);
        }

        foreach(string endStoryId in storyNodeInfo.EndStories)
        {
            EndStory(endStoryId);
        }

        // The narrative event fires last, after all cascades have been applied.
        Home.Narrative.ExecuteEventStorySetNode(storyNodeId);
    }

    /// <summary>
    /// ストーリーをひとつ戻す
    /// </summary>
    public void PopStoryNode(string storyId)
    {
        validateStory(storyId);

        if (IsStoryInState(storyId, Game.Story.Types.State.End))
        {
            Logger.LogWarning(string.Concat("無効操作: PopStoryNode, ", storyId, " は終わった"));
            return;
        }

        // Locked stories pass these checks, so a Locked story can still be popped.
        if (IsStoryInState(storyId, Game.Story.Types.State.Unstarted) || !storyNodes_.ContainsKey(storyId))
        {
            Logger.LogWarning(string.Concat("無効操作: PopStoryNode, ", storyId, " は未開始"));
            return;
        }

        // The first node is never popped; a story keeps at least one node until ResetStory removes
        // the stack.
        if (storyNodes_[storyId].Count == 1)
        {
            Logger.LogWarning(string.Concat("無効操作: PopStoryNode, ", storyId, " は戻れる進行度がない"));
            return;
        }

        // Example: with A then B pushed, the pop removes B and A becomes current.
        string oldStoryNodeId = storyNodes_[storyId].Pop();
        string newStoryNodeId = storyNodes_[storyId].Peek();

        Game.G.ClearOverwriteScenarioOfActorInfoByStoryId(storyId);

        updateStoryProgress();

        log(string.Concat("操作: PopStoryNode, ", storyId, " は ", oldStoryNodeId, " から ", newStoryNodeId, " に戻った"));
    }

    /// <summary>
    /// ストーリーをロックする（オートセーブとマルチストーリーエンドのみ参照、脇道チェック目印などはクエスト側で致す）
    /// </summary>
    public void LockStory(string storyId)
    {
        validateStory(storyId);

        if (IsStoryInState(storyId, Game.Story.Types.State.End))
        {
            log(string.Concat("無効操作: LockStory, ", storyId, " は既に終わった"));
            return;
        }

        if (IsStoryInState(storyId, Game.Story.Types.State.Locked))
        {
            log(string.Concat("無効操作: LockStory, ", storyId, " は既にロックされた"));
            return;
        }

        // Only the set changes, so the stack is kept and UnlockStory brings the story back at its
        // previous node. A story with no stack becomes Locked but is left out of save data,
        // because updateStoryProgress only walks storyNodes_.
        lockedStories_.Add(storyId);

        Game.G.ClearOverwriteScenarioOfActorInfoByStoryId(storyId);

        updateStoryProgress();

        log(string.Concat("操作: LockStory, ", storyId, " はロックされた"));
    }

    /// <summary>
    /// ストーリーをロック解除する
    /// </summary>
    public void UnlockStory(string storyId)
    {
        validateStory(storyId);

        if (!IsStoryInState(storyId, Game.Story.Types.State.Locked))
        {
            log(string.Concat("無効操作: UnlockStory, ", storyId, " はロックされていない"));
        }

        // HashSet.Remove leaves the set unchanged for an id not in it, and the save is still
        // refreshed.
        lockedStories_.Remove(storyId);

        Game.G.ClearOverwriteScenarioOfActorInfoByStoryId(storyId);

        updateStoryProgress();

        log(string.Concat("操作: UnlockStory, ", storyId, " はロック解除された"));
    }

    /// <summary>
    /// ストーリー進行度をストーリー終了状態にする
    /// </summary>
    public void EndStory(string storyId)
    {
        validateStory(storyId);

        if (IsStoryInState(storyId, Game.Story.Types.State.End))
        {
            Logger.LogWarning(string.Concat("無効操作: EndStory, ", storyId, " は既に終わった"));
            return;
        }

        // End outranks Locked and InProgress in IsStoryInState, so the stack and any lock stay in
        // place but are ignored; only ResetStory or loadSaveData clears it.
        endStories_.Add(storyId);

        Game.G.ClearOverwriteScenarioOfActorInfoByStoryId(storyId);

        updateStoryProgress();

        log(string.Concat("操作: EndStory, ", storyId, " は終わった"));
    }

    /// <summary>
    /// 進行度情報をモデルデータ（保存用データ）に更新する
    /// </summary>
    private void updateStoryProgress()
    {
        // Rebuilds the full list from storyNodes_ each time, so stories without a stack
        // (Unstarted, or locked or ended before any push) are not saved.
        var stories = new List<Game.Story>();
        foreach (var (storyId, nodes) in storyNodes_)
        {
            var story = new Game.Story();
            story.Id = storyId;
            story.State = GetStoryState(storyId);
            foreach(var nodeId in nodes) // push した順番に add するのでコピーした際は逆順にしないといけない
            {
                story.NodeIds.Add(nodeId);
            }
            story.NodeIds.Reverse(); // push した順番であるあと逆順にする
            // Example: pushes A, B, C enumerate as C, B, A and are saved as A, B, C, which
            // loadSaveData turns back into a stack with C on top.
            stories.Add(story);
        }
        Home.Instance.UpdateStoryProgress(stories);
    }

    /// <summary>
    /// 次のメインストーリーを始める
    /// </summary>
    /// <param name="currentMainStoryId">今のストーリーのID</param>
    public void NextMainStory(string currentMainStoryId)
    {
        validateStory(currentMainStoryId);

        Master.StoryInfo currentMainStory = Game.G.FindStoryInfoById(currentMainStoryId);
        if(currentMainStory.Type != Master.StoryInfo.Types.Type.Main)
        {
            Logger.LogWarning(string.Concat("無効操作: NextMainStory, ", currentMainStoryId, " はメインストーリーではない"));
            return;
        }

        if (currentMainStory.NextStoryId.IsNullOrEmpty())
        {
            Logger.LogWarning(string.Concat("無効操作: NextMainStory, ", currentMainStoryId, " は次のメインストーリーを設定されていない"));
            return;
        }

        Master.StoryInfo nextMainStory = Game.G.FindStoryInfoById(currentMainStory.NextStoryId);
        // Pushes the next story's default node whatever its DefaultStart flag; the current main
        // story is not ended here.
        PushStoryNode(nextMainStory.DefaultNode.Id);

        log(string.Concat("操作: NextMainStory, ", nextMainStory.Id, " は始まった"));
    }

    /// <summary>
    /// マルチストーリーの選択判定を判断し、次のストーリーを始める
    /// </summary>
    public void DecideAndSetMultiStoryEnding(int multiStoryEndingId)
    {
        // Whatever main story is InProgress is ended before any ending condition is checked, so it
        // stays ended even when no ending matches.
        if (MainStory != null)
        {
            EndStory(MainStory.Id);
        }

        var multiStories = Game.G.FindMultiStoryEndingById(multiStoryEndingId);

        // Entries are tried in the order returned, and the first whose conditions match wins.
        foreach(var multiStory in multiStories)
        {
            if (Home.Narrative.MatchConds(multiStory.EndingConds))
            {
                Master.StoryNodeInfo storyNodeInfo = Game.G.FindStoryNodeInfoById(multiStory.StoryNodeId);
                PushStoryNode(multiStory.StoryNodeId);
                log(string.Concat("操作: DecideAndSetMultiStoryEnding, ", storyNodeInfo.StoryInfo.Id, " マルチエンディングは始まった"));
                return;
            }
        }

        Logger.LogError($"マルチエンディングの選択が失敗した {multiStoryEndingId}");
    }

    /// <summary>
    /// ストーリーの今のストーリーノードを調べる
    /// </summary>
    /// <param name="storyId">調べたいストーリーのID</param>
    /// <returns>Story進行情報に残ってるストーリーノード、進行がなければnullを返す</returns>
    public Master.StoryNodeInfo GetStoryCurrentNode(string storyId)
    {
        validateStory(storyId);

        // Only InProgress stories report a node; Locked and ended ones return null even though
        // their stacks still exist.
        if (IsStoryInState(storyId, Game.Story.Types.State.InProgress))
        {
            return Game.G.FindStoryNodeInfoById(storyNodes_[storyId].Peek());
        }

        return null;
    }

    /// <summary>
    /// 指定した状態（開始済み、ロックしたもの、終わったもの）のストーリーを取り出す
    /// </summary>
    /// <param name="state">条件</param>
    /// <returns>開始したストーリーのメモリーリスト</returns>
    public IEnumerable<Master.StoryInfo> GetStoriesByState(Game.Story.Types.State state)
    {
        // Lazy: states are evaluated as the result is enumerated, so changes made during
        // enumeration affect later items.
        return Game.G.StoryInfos.Where(storyInfo => IsStoryInState(storyInfo.Id, state));
    }

    /// <summary>
    /// ストーリーの進行状態を取る
    /// </summary>
    /// <param name="storyId">取りたいストーリーのID</param>
    /// <returns></returns>
    public Game.Story.Types.State GetStoryState(string storyId)
    {
        validateStory(storyId);

        // Each IsStoryInState call derives the same single state, so this order does not change
        // the result, but it costs up to three derivations and log lines.
        if(IsStoryInState(storyId, Game.Story.Types.State.End))
        {
            return Game.Story.Types.State.End;
        }

        if (IsStoryInState(storyId, Game.Story.Types.State.InProgress))
        {
            return Game.Story.Types.State.InProgress;
        }

        if (IsStoryInState(storyId, Game.Story.Types.State.Locked))
        {
            return Game.Story.Types.State.Locked;
        }

        return Game.Story.Types.State.Unstarted;
    }

    /// <summary>
    /// ストーリーの進行状態を調べる
    /// </summary>
    /// <param name="storyId">調べたいストーリーのID</param>
    /// <param name="state">進行状態</param>
    /// <returns></returns>
    public bool IsStoryInState(string storyId, Game.Story.Types.State state)
    {
        validateStory(storyId);

        var currentState = Game.Story.Types.State.Unstarted;

        // Precedence is End, then Locked, then a stack that passes Valid(); with none of these the
        // story is Unstarted.
        if (endStories_.Contains(storyId))
        {
            currentState = Game.Story.Types.State.End;
        }
        else if (lockedStories_.Contains(storyId))
        {
            currentState = Game.Story.Types.State.Locked;
        }
        else
        {
            Stack<string> _;
            if (storyNodes_.TryGetValue(storyId, out _) && _.Valid())
            {
                currentState = Game.Story.Types.State.InProgress;
            }
            else if (storyNodes_.ContainsKey(storyId))
            {
                Logger.LogError("ストーリーエラー");
                ResetStory(storyId);
            }
        }

        var result = currentState == state;
        // Every check is logged, including the repeated ones made by GetStoryState.
        log($"チェック: {nameof(IsStoryInState)}, {storyId} {result}, current: {currentState}, check: {state}");
        return result;
    }

    /// <summary>
    /// 指定したストーリーノードに進行しているのか
    /// </summary>
    public bool IsStoryAtNode(string storyNodeId)
    {
        Master.StoryNodeInfo storyNodeInfo = Game.G.FindStoryNodeInfoById(storyNodeId);
        string storyId = storyNodeInfo.StoryInfo.Id;

        // A Locked story falls through; GetStoryCurrentNode returns null for it, so it reports
        // false below.
        if (IsStoryInState(storyId, Game.Story.Types.State.Unstarted) || IsStoryInState(storyId, Game.Story.Types.State.End))
        {
            return false;
        }

        string currentNode = GetStoryCurrentNode(storyId)?.Id;
        var result = currentNode == storyNodeId;
        log($"チェック: {nameof(IsStoryAtNode)}, {storyId} {result}, current: {currentNode}, check: {storyNodeId}");
        return result;
    }

    /// <summary>
    /// 指定したストーリーノードにいないのか
    /// </summary>
    public bool IsStoryHasNode(string storyNodeId)
    {
        Master.StoryNodeInfo storyNodeInfo = Game.G.FindStoryNodeInfoById(storyNodeId);
        string storyId = storyNodeInfo.StoryInfo.Id;

        // Locked and ended stories still answer from their stacks, so a node reached before
        // locking or ending counts as reached.
        if (IsStoryInState(storyId, Game.Story.Types.State.Unstarted) || !storyNodes_.ContainsKey(storyId))
        {
            return false;
        }

        // Searches the whole stack, so any earlier node also returns true, unlike IsStoryAtNode,
        // which compares the top only.
        var result = storyNodes_[storyId].Contains(storyNodeId);
        log($"チェック: {nameof(IsStoryHasNode)}, {storyId} {result}, check: {storyNodeId}");
        return result;
    }

    /// <summary>
    /// 渡された役者情報から適格なシナリオを探す
    /// </summary>
    public string FindScenarioByActorInfo(Master.ActorInfo actorInfo, bool isDebug = false)
    {
        if (actorInfo == null)
        {
            throw new StoryProgressException("役者情報が null");
        }

        // An actor's overwrite scenario wins before any story or state is checked; the progress
        // methods here clear these overwrites per story on each change.
        if (!actorInfo.OverwriteScenario.IsNullOrEmpty())
        {
            return actorInfo.OverwriteScenario;
        }

        if (actorInfo.StoryInfo == null)
        {
            throw new StoryProgressException($"{actorInfo.LogHeader} の StoryInfo が null");
        }

        var scNodeId = string.Empty;
        var situationActors = new List<Master.SituationActors>();

        // Read before the debug-map branch but used only outside it.
        Game.Story.Types.State state = GetStoryState(actorInfo.StoryInfo.Id);

        // Substring match on the stage id text, so an id such as 101170 also takes this path,
        // which uses Narrative's selected node instead of saved progress.
        if (Quabetro.Middleware.GameMaster.ReadField.Map.CurrentStage.Id.ToString().Contains($"{DEBUG_MAP_ID}"))
        {
            Master.StoryNodeInfo storyNodeInfo = Game.G.FindStoryNodeInfoById(Narrative.StoryNodeInfoNodeId);
            // When that node belongs to another story, no situation actors are added and the
            // search below finds nothing.
            if (storyNodeInfo.StoryInfo.Id == actorInfo.StoryInfo.Id)
            {
                scNodeId = storyNodeInfo.Id;
                situationActors.AddRange(storyNodeInfo.SituationActors);
            }
        }
        else if (state == Game.Story.Types.State.InProgress)
        {
            Master.StoryNodeInfo storyNodeInfo = GetStoryCurrentNode(actorInfo.StoryInfo.Id);
            scNodeId = storyNodeInfo.Id;
            situationActors.AddRange(storyNodeInfo.SituationActors);
        }
        else
        {
            // With isDebug the failure is returned as text instead of thrown, here and after the
            // search.
            if (isDebug)
            {
                return string.Concat(actorInfo.StoryInfo.LogHeader, " は進行中ではない(", state, ")");
            }
            throw new StoryProgressException(string.Concat(actorInfo.StoryInfo.LogHeader, " は進行中ではない(", state, ")", "、", actorInfo.LogHeader, " にシナリオを渡せない"));
        }

        // Returns the ScLabel of the first actor whose ActorKey matches, scanning situations and
        // actors in list order.
        foreach (var situationActor in situationActors)
        {
            foreach (var actor in situationActor.Actors)
            {
                if (actor.ActorKey == actorInfo.ActorKey)
                {
                    return actor.ScLabel;
                }
            }
        }

        if (isDebug)
        {
            return "は " + scNodeId + "[" + actorInfo.StoryInfo.Title + "] にシナリオがない";
        }
        throw new StoryProgressException(actorInfo.StoryInfo.LogHeader + " に " + actorInfo.LogHeader + " のシナリオが見つからない");
    }

    // 使わないんだよなあ
    [Obsolete]
    public void OnAddItem(int itemTemplateId)
    {
        // Only the first key-item entry of each in-progress story is examined; a matching item
        // pushes its node once.
        foreach(var storyInfo in GetStoriesByState(Game.Story.Types.State.InProgress))
        {
            List<Master.StoryInfo.Types.KeyItemNode> keyItems = Game.G.FindStoryInfoById(storyInfo.Id).KeyItemNode;
            if (keyItems.Valid())
            {
                Master.StoryInfo.Types.KeyItemNode keyItem = keyItems[0];
                if (keyItem.ItemId == itemTemplateId && !IsStoryHasNode(keyItem.StoryNodeId))
                {
                    PushStoryNode(keyItem.StoryNodeId);
                }
            }
        }
    }

    [Obsolete]
    public void OnConsumeItem(Game.IReadOnlyItemData item)
    {
        // Only when the consumed item reports IsEmpty does a story whose first key item matches
        // step back one node through PopStoryNode.
        if (item.IsEmpty)
        {
            foreach(var storyInfo in GetStoriesByState(Game.Story.Types.State.InProgress))
            {
                List<Master.StoryInfo.Types.KeyItemNode> keyItems = Game.G.FindStoryInfoById(storyInfo.Id).KeyItemNode;
                if (keyItems.Valid())
                {
                    Master.StoryInfo.Types.KeyItemNode keyItem = keyItems[0];
                    if (keyItem.ItemId == item.TemplateId)
                    {
                        PopStoryNode(storyInfo.Id);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Performs the lookup only for its effect and discards the result; callers run it first, so
    /// whatever FindStoryInfoById does with an unknown id happens before any state changes.
    /// </summary>
    private void validateStory(string storyId) => Game.G.FindStoryInfoById(storyId);
    /// <summary>
    /// Each log line is tagged with the runtime type name.
    /// </summary>
    private void log(string log) => Logger.Log(log, $"{GetType()}");

    // エディタ用
    public List<string> GetPushedStoryNodeIds(string storyId)
    {
        List<Master.StoryNodeInfo> storyNodes = Game.G.FindStoryInfoById(storyId).AllNodes;
        // Order follows AllNodes, not push order; together with GetUnpushedStoryNodeIds it splits
        // AllNodes into two disjoint lists.
        return storyNodes.Where(node => IsStoryHasNode(node.Id)).Select(node => node.Id).ToList();
    }

    public List<string> GetUnpushedStoryNodeIds(string storyId)
    {
        List<Master.StoryNodeInfo> storyNodes = Game.G.FindStoryInfoById(storyId).AllNodes;
        return storyNodes.Where(node => !IsStoryHasNode(node.Id)).Select(node => node.Id).ToList();
    }

    /// <summary>
    /// Reached node ids per story, with the current node on top; a stack that passes Valid() is
    /// what makes a story InProgress.
    /// </summary>
    private Dictionary<string, Stack<string>> storyNodes_ = new Dictionary<string, Stack<string>>();
    /// <summary>
    /// Locked stories; membership outranks the stack but not End.
    /// </summary>
    private HashSet<string> lockedStories_ = new HashSet<string>();
    /// <summary>
    /// Ended stories; this state outranks all others and is cleared only by ResetStory or
    /// loadSaveData.
    /// </summary>
    private HashSet<string> endStories_ = new HashSet<string>();
}
