/*
 * Keeps a registry of actors keyed by their info's ActorKey and derives from it the actor info
 * list, the distinct story info list, and the stories the narrative reports as in progress.
 * Register writes entries and TryGetActor reads them.
 */
using static Game.Story.Types;
using System.Collections.Generic;
using System.Linq;
using Master;

/// <summary>
///     ゲーム上で利用される全ての役者オブジェクトを管理するクラス
/// </summary>
public class ActorAll
{
    /// <summary>
    /// Register never stores a null actor, but the queries below still skip null values, and
    /// TryGetActor removes a key whose value is null.
    /// </summary>
    Dictionary<string, IActor> actorDic_ = new Dictionary<string, IActor>();

    /// <summary>
    ///     役者情報一覧
    /// </summary>
    public IEnumerable<ActorInfo> ActorInfos => actorDic_.Values.Where(actor => actor != null).Select(actor => actor.Info);

    /// <summary>
    ///     ストーリー情報一覧
    /// </summary>
    public IEnumerable<StoryInfo> StoryInfos => ActorInfos.Where(actorInfo => actorInfo.StoryInfo != null).Select(actorInfo => actorInfo.StoryInfo).ToHashSet();

    /// <summary>
    ///     [ゲームログ進行中]ストーリー情報一覧
    /// </summary>
    public IEnumerable<StoryInfo> InProgressStoryInfos => StoryInfos.Where(storyInfo => Home.Narrative.Story.IsStoryInState(storyInfo.Id, State.InProgress));

    void log(string message) => Logger.Log(message, "Scenario");

    void logError(string message) => Logger.LogError(message, "Scenario");

    /// <summary>
    ///     役者を登録
    /// </summary>
    /// <param name="actor"></param>
    public void Register(IActor actor)
    {
        if (actor == null || actor.Info == null || actor.Info.ActorKey.IsNullOrEmpty())
        {
            logError("不正な役者情報");
            return;
        }

        // A duplicate key only logs an error; the assignment below still runs, so the latest
        // registration replaces the earlier one.
        if (actorDic_.TryGetValue(actor.Info.ActorKey, out var registeredActor) && registeredActor != null)
        {
            logError($"役者 {actor.Info.ActorKey} は既に登録した");
        }
        else
        {
            log($"役者 {actor.Info.ActorKey} を登録した");
        }

        actorDic_[actor.Info.ActorKey] = actor;
    }

    /// <summary>
    ///     役者を取得
    /// </summary>
    /// <param name="actorKey"></param>
    /// <param name="actor"></param>
    /// <returns></returns>
    public bool TryGetActor(string actorKey, out IActor actor)
    {
        if (actorDic_.TryGetValue(actorKey, out actor) && actor != null)
        {
            return true;
        }
        else
        {
            // A miss also removes the key, which clears a null entry and does nothing when the key
            // is absent.
            actorDic_.Remove(actorKey);
            logError($"役者 {actorKey} が見つからなかった");
            return false;
        }
    }
}
