/*
 * Finds interactable gimmicks around this figure and runs them one at a time. A run can start from
 * three places: a trigger overlap with an auto-act area, a per-frame check while the figure data
 * reports a found interaction, and an act-gimmick event from the view model that carries a key and
 * a range. Each path ends in actGimmick, which sets gimmickInAction_ for its whole run so the
 * other paths return early. Nearby candidates come from getNearGimmickList, which resolves
 * overlapped colliders to gimmicks and sorts them by distance; tryGetGimmick then takes the
 * closest one that matches the key.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cysharp.Threading.Tasks;
using RenriRia;
using UniRx;
using UnityEngine;
using UnityEngine.Profiling;
using Game;

public class FigureActGimmick : FigureCommandResponseHandler
{
    /// <summary>
    /// When set, each nearby search logs every overlapped collider with its full ancestor chain.
    /// </summary>
    [SerializeField] bool DebugGimmickLog = false;
    /// <summary>
    /// Default search radius, used whenever a caller passes a range of zero or less.
    /// </summary>
    float getGimmickRange = 3f;
    /// <summary>
    /// Reused overlap buffer; a search considers at most 1000 colliders, and any beyond that are
    /// not seen.
    /// </summary>
    Collider[] findGimmickColliderBuffer_ = new Collider[1000];
    /// <summary>
    /// Reused result set; a gimmick reached through several of its colliders is kept once.
    /// </summary>
    HashSet<IActGimmick> getNearGimmickListResultBuffer_ = new HashSet<IActGimmick>();

    bool gimmickInAction_;

    TargetGimmickSearcher searcher_ = new TargetGimmickSearcher();

    /// <summary>
    /// Searches are centred on the figure's center position, not on this component's transform.
    /// </summary>
    Vector3 position => figure_.CenterPosition;

    protected override void afterInit()
    {
    }

    public override void SetupSubscribe()
    {
        figureViewModel_.OnActGimmickEvent.Subscribe(doActGimmick).AddTo(gameObject);
    }

    void OnTriggerStay(Collider other)
    {
        if (gimmickInAction_) return;
        if (!other.CompareTag("AutoActGimmickArea")) return;

        var gimmick = other.transform.GetComponentInParent<IActGimmick>();
        // Only colliders tagged as auto-act areas whose parent gimmick matches the auto-act key
        // for this figure start a run here.
        if (gimmick.IsMatchingTarget(BaseGimmick.AutoActGimmick, figure_))
        {
            // Skips the gimmick when AppUtil.IsBlockedByField reports the area as blocked from
            // this transform's position.
            if (AppUtil.IsBlockedByField(other, transform.position)) return;

            actGimmick(gimmick).Forget();
        }
    }

    private void Update()
    {
        if (gimmickInAction_) return;
        if (!figureData_.FoundInteraction) return;

        Profiler.BeginSample("TryGetGimmickByUpdate");
        // Searches with the default radius, because no range is passed.
        if (tryGetGimmick(out var gimmick, figureData_.InteractionContext.InteractionKey))
        {
            // Gimmicks that do not implement IActGimmickRule are never started from this per-frame
            // path.
            if (gimmick is IActGimmickRule rule && rule.CanActGimmick(figure_))
            {
                actGimmick(gimmick).Forget();
            }
        }

        Profiler.EndSample();
    }

    void doActGimmick(Command.ActGimmickEventResponse res)
    {
        if (gimmickInAction_) return;
        // The event's range overrides the default radius when it is above zero.
        if (tryGetGimmick(out var gimmick, res.GimmickKey, res.Range))
        {
            actGimmick(gimmick).Forget();
        }
    }

    async UniTask actGimmick(IActGimmick gimmick)
    {
        gimmickInAction_ = true;
        // A gimmick that is no longer unused only plays its failure reaction, so no item is
        // checked or consumed.
        if (!gimmick.Unused)
        {
            await gimmick.ActGimmickFailed(figure_);
        }
        else
        {
            // 必要なアイテムを持っているかをチェック
            if (gimmick.RequireItemTemplateId == 0 || figureData_.Inventory.ItemBox.HaveEnoughItem(gimmick.RequireItemTemplateId, 1))
            {
                // 必要なアイテムを消費する
                if (gimmick.RequireItemTemplateId > 0)
                {
                    figureViewModel_.ConsumeItem(gimmick.RequireItemTemplateId);
                    var message = figureData_.Inventory.ItemBox.GetDisplayDesc(gimmick.RequireItemTemplateId, "{ItemName}を使用しました");
                    GameManager.Ui.CommonMessage(message, 3, "", Command.ShowMessageResponse.Types.MessageLocation.Bottom, Command.ShowMessageResponse.Types.MessageSize.Small);
                }
                figureViewModel_.GimmickEventStart(gimmick.StatusExtraKey);
                // The push box stays off while the gimmick acts and any emote plays, and it is
                // turned back on before AfterActGimmick.
                figure_.PushBox.enabled = false;

                await gimmick.ActGimmick(figure_);

                if (figure_.CharaAnime.Ex.IsPlayingEmote)
                {
                    // The wait is tied to this object's destroy token, so it is cancelled if the
                    // figure is destroyed mid-emote.
                    await UniTask.WaitWhile(() => figure_.CharaAnime.Ex.IsPlayingEmote, PlayerLoopTiming.Update, this.GetCancellationTokenOnDestroy());
                }
                figureViewModel_.GimmickEventEnd(gimmick.StatusExtraKey);

                figure_.PushBox.enabled = true;
                await gimmick.AfterActGimmick(figure_);
            }
            else
            {
                // 必要なアイテムを持っていない
                var message = figureData_.Inventory.ItemBox.GetDisplayDesc(gimmick.RequireItemTemplateId, gimmick.MessageWhenDontHaveRequireItem);
                GameManager.Ui.CommonMessage(message, 3, "", Command.ShowMessageResponse.Types.MessageLocation.Bottom2, Command.ShowMessageResponse.Types.MessageSize.Small);
            }
        }

        gimmickInAction_ = false;
    }

    private bool tryGetGimmick(out IActGimmick baseGimmick, string gimmickKey = "", float range = 0)
    {
        // The list is already sorted nearest first, so the first gimmick that matches the key is
        // the closest match.
        foreach (var gimmick in getNearGimmickList(range))
        {
            if (gimmick.IsMatchingTarget(gimmickKey, figure_))
            {
                baseGimmick = gimmick;
                return true;
            }
        }

        baseGimmick = null;
        return false;
    }

    /// <summary>
    /// The returned sequence is lazy and reads the shared result set, so it has to be consumed
    /// before the next search clears that set.
    /// </summary>
    IOrderedEnumerable<IActGimmick> getNearGimmickList(float range)
    {
        float searchRange = range > 0 ? range : getGimmickRange;
        var count = Physics.OverlapSphereNonAlloc(position, searchRange, findGimmickColliderBuffer_);

        // Registers and draws a debug sphere showing the search area on every call.
        GameGizmos.Instance.AddSetting(nameof(FigureActGimmick), GameGizmos.GizmosType.Sphere, new Color(0.8f, 0, 0, 0.5f), 5f);
        GameGizmos.Instance.Add(nameof(FigureActGimmick), position, searchRange);

        if (DebugGimmickLog)
        {
            var sb = new StringBuilder();
            sb.AppendLine($"= [getNearGimmickList] target list ================================");
            for (int i = 0; i < count; i++)
            {
                var c = findGimmickColliderBuffer_[i];
                sb.AppendLine(c.name + " : " + c.tag);
                Transform parent = c.transform.parent;
                int depth = 1;
                while (parent != null)
                {
                    sb.Append(new string(' ', depth));
                    sb.AppendLine(parent.name + " : " + parent.tag);
                    parent = parent.transform.parent;
                    depth++;
                }
            }
            sb.AppendLine("=================================");
            Debug.Log(sb);
        }

        // Cache entries only last for one search, so gimmicks that move or are destroyed between
        // searches are not served from stale data.
        searcher_.ClearCache();
        getNearGimmickListResultBuffer_.Clear();
        for (int i = 0; i < count; i++)
        {
            var c = findGimmickColliderBuffer_[i];
            if (searcher_.TryGetGimmick(c.transform, out var gimmick))
            {
                getNearGimmickListResultBuffer_.Add(gimmick);
            }
        }

        // Squared distance keeps the ordering the same as true distance without a square root.
        return getNearGimmickListResultBuffer_.OrderBy(gimmick => Vector3.SqrMagnitude(gimmick.Position - position));
    }

    /// <summary>
    /// Walks up from a collider's transform to the first ancestor tagged Gimmick or Figure that has
    /// an IActGimmick component.
    /// </summary>
    class TargetGimmickSearcher
    {
        public void ClearCache()
        {
            gimmickSearchCache_.Clear();
        }

        public bool TryGetGimmick(Transform target, out IActGimmick gimmick)
        {
            if (gimmickSearchCache_.TryGetValue(target, out var cache))
            {
                gimmick = cache.Gimmick;
                return cache.HavingGimmick;
            }

            // Checks the transform itself before its parents, so the nearest qualifying ancestor
            // wins.
            if ((target.CompareTag("Gimmick") || target.CompareTag("Figure")) && target.TryGetComponent(out gimmick))
            {
                gimmickSearchCache_.Add(
                    target,
                    new GimmickSearchCacheData(target, true, gimmick));
                return true;
            }
            else if (target.transform.parent != null)
            {
                // Recursion caches every transform on the walked path, so sibling colliders under
                // the same parent reuse the parent's result.
                var found = TryGetGimmick(target.transform.parent, out gimmick);
                gimmickSearchCache_.Add(
                    target,
                    new GimmickSearchCacheData(target, found, gimmick));
                return found;
            }

            gimmick = null;
            gimmickSearchCache_.Add(
                target,
                new GimmickSearchCacheData(target, false, gimmick));
            return false;
        }

        private readonly Dictionary<Transform, GimmickSearchCacheData> gimmickSearchCache_ = new Dictionary<Transform, GimmickSearchCacheData>();

        struct GimmickSearchCacheData
        {
            public Transform Target;
            public bool HavingGimmick;
            public IActGimmick Gimmick;

            public GimmickSearchCacheData(Transform target, bool havingGimmick, IActGimmick gimmick)
            {
                Target = target;
                HavingGimmick = havingGimmick;
                Gimmick = gimmick;
            }
        }
    }

}
