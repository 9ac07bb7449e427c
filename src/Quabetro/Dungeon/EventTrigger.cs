/*
 * Fires events when a figure enters the trigger's area, gated by whether its collider is enabled.
 * OnEnterByFigure screens the figure, turns the collider off, awaits setup, then acts on Targets.
 * If there are targets, each of their IEventInvokable components gets a delayed Enable, Disable or
 * InvokeEvent; the trigger then waits for their IInterval components to settle and awaits
 * followThrough. Without targets, the event name is resolved to an EventListerner method by
 * reflection. Linker fills Targets from numeric server and receiver ids, and Awake lets a game
 * progression key re-enable the collider.
 */
using Cysharp.Threading.Tasks;
using Game;
using System;
using System.Collections.Generic;
using System.Linq;
using Quabetro.EventInvoker;
using UnityEngine;
using Object = Quabetro.Dungeon.Tiled.Object;
using Quabetro.Dungeon.Tiled;
using Quabetro.RangeSkill;
using System.Reflection;
using Quabetro.Middleware;
using UniRx;

namespace Quabetro.Dungeon
{
    /// <summary>
    /// 任意のタイミングで当たり判定をおこない、EventListerner に登録したイベントを発火させる。
    /// EventName: EventListener に登録した名前
    /// Target: イベント実行対象
    /// Area: 当たり判定対象。マップの PlacedPrefab に Event Trigger が追加済であること。
    /// OneShot: 一回限りの実行か
    /// </summary>
    public class EventTrigger : MonoBehaviourEx, IEventInvokable, IEventTrigger, Tiled.IStandBy, ITiledObject, IFigureAreaEventHandler, IAreaEventHandler
    {
        [Tooltip("イベント名")]
        public string EventName;

        [Tooltip("イベントの実行対象")] // IEventInvokable 実装クラスをひとつ以上つけておく事 （たとえば FloodGate ...）
        public List<GameObject> Targets;

        [Tooltip("一回限りの実行か")]
        public bool OneShot;

        [Tooltip("当たったらイベント発生")]
        [SerializeField] Collider collider_ = null;

        bool IAreaEventHandler.IgnoreBlockedByField => true; // マップ座標のブロックを無視する。

        List<GameObject> IEventTrigger.Targets => Targets;

        [field: SerializeField] IEventInvokable.SerialInfo IEventInvokable.Serial { get; set; }

        public static class Linker
        {
            /// <summary>
            /// Pairs each server id with its trigger; adding the same pair twice keeps one entry.
            /// </summary>
            private static readonly HashSet<(int serverId, EventTrigger target)> servers_ = new HashSet<(int serverId, EventTrigger target)>();
            private static readonly HashSet<(IEnumerable<int> receiverId, GameObject target)> receivers_ = new HashSet<(IEnumerable<int> receiverId, GameObject target)>();

            public static void Clear()
            {
                servers_.Clear();
                receivers_.Clear();
            }

            public static void AddServer(int serverId, EventTrigger target)
            {
                // Id 0 means the trigger takes no link.
                if (serverId == 0) { return; }

                servers_.Add((serverId, target));
            }

            public static void AddReceiver(GameObject target, IEnumerable<int> receiverId)
            {
                // Keeps only positive ids. The filter is deferred, so it runs again each time Link
                // checks Contains.
                receivers_.Add((receiverId: receiverId.Where(v => v > 0), target));
            }

            public static void Link()
            {
                foreach (var s in servers_)
                {
                    // Overwrites any Targets already set. For example, server id 3 with receivers
                    // A{3,5} and B{5} gives Targets [A]; a receiver that is the trigger's own
                    // GameObject is left out.
                    s.target.Targets =
                        receivers_
                        .Where(v => v.receiverId.Contains(s.serverId) && v.target != s.target.gameObject)
                        .Select(v => v.target)
                        .ToList();
                }

                // When no server targets a minotaur, FirstOrDefault returns a default tuple whose
                // target is null. Only the first matching trigger is reordered.
                var minotaurTrigger = servers_.FirstOrDefault(v => v.target.Targets.Exists(a =>
                {
                    var marker = a.GetComponent<FigureMarker>();
                    if (marker == null) { return false; }

                    return marker.FigureTemplateId.IsMinotaur();
                })).target;
                if (minotaurTrigger != null)
                {
                    // Targets without a FigureMarker are skipped.
                    var figure = minotaurTrigger.Targets.First(v =>
                    {
                        var marker = v.GetComponent<FigureMarker>();
                        return marker != null && marker.FigureTemplateId.IsMinotaur();
                    });
                    // Moves the minotaur to index 0, so the foreach in doTriggerEnter starts its
                    // action before the other targets.
                    minotaurTrigger.Targets.Remove(figure);
                    minotaurTrigger.Targets.Insert(0, figure);
                }
            }
        }

        private void Awake()
        {
            var progression = Home.Instance;
            // Without Home.Instance, no subscription is made, so progression keys never re-enable
            // this trigger.
            if (progression == null) { return; }

            // AddTo ends the subscription when this GameObject is destroyed.
            progression.OnUpdateGameProgression.Subscribe(onUpdateGameProgression).AddTo(gameObject);
        }

        void onUpdateGameProgression(string key)
        {
            // When the key matches this trigger's Turn according to IStandBy.IsTurn, the collider
            // is turned back on.
            if (((Tiled.IStandBy)this).IsTurn(key))
            {
                Enable();
            }
        }

        public void OnEnterByFigure(IReadOnlyFigure figure)
        {
            doTriggerEnter(figure).Forget();
        }

        async UniTask doTriggerEnter(IReadOnlyFigure figure)
        {
            // A disabled collider marks the trigger inactive. Players always pass the checks
            // below; other figures pass only for "ShotArrow", and only while alive and outside the
            // player's party.
            if (!collider_.enabled) { return; }

            // 矢をうつイベント
            if (figure.Data.IsPlayer) { }
            else if (EventName.Equals("ShotArrow"))
            {
                if (figure.Data.IsDeath) { return; } // Death したやつは検知しない。
                if (GameMaster.Player.Figure.IsSamePartyId(figure.Data.PartyId)) { return; } // 味方に当たるのを防ぐ。
            }
            // プレイヤーキャラか イベント条件外 ならなにもしない
            else { return; }

            // 多重に発火しないよう先に無効化する
            collider_.enabled = false;

            // Subclasses can override setup to play something before the targets fire; it is
            // awaited while the collider is still off.
            await setup();

            // 対象を動かしてから数秒後に実行する
            if (Targets != null && Targets.Valid())
            {
                foreach (var target in Targets)
                {
                    foreach (var interaction in target.GetComponents<IEventInvokable>())
                    {
                        // Each action waits DelaySecond on its own and is not awaited, so all
                        // targets run side by side.
                        var invoker = action(interaction, figure);
                        invoker.Forget();
                    }
                }
                // The query is lazy, so GetComponents runs again each time it is counted or
                // polled.
                var intervals = Targets.SelectMany(v => v.GetComponents<IInterval>());

                if (intervals.Count() > 0)
                {
                    // Polled every frame until no interval component reports IsInterval.
                    await UniTask.WaitUntil(() => intervals.All(v => !v.IsInterval));
                }
                await followThrough();
            }
            else
            {
                // InvokeEvent does not wait, so the collider state below is set before any delayed
                // listener call runs.
                InvokeEvent(EventName, figure);
            }

            // With OneShot, the collider stays off until Enable or a matching progression key
            // turns it on again.
            collider_.enabled = !OneShot;
        }

        async UniTask action(IEventInvokable target, IReadOnlyFigure f)
        {
            // The delay is converted to whole milliseconds; 0.25 seconds gives 250.
            await UniTask.Delay((int)(DelaySecond * 1000));

            // "Enable", "Reenable" and "Disable" switch the target itself; any other name is
            // passed on to it together with the entering figure.
            switch (EventName)
            {
                case "Reenable":
                case "Enable":
                    target.Enable();
                    break;
                case "Disable":
                    target.Disable();
                    break;
                default:
                    target.InvokeEvent(EventName, f, null);
                    break;
            }
        }

        /// <summary>
        /// ターゲットが発火する前の事前準備。
        /// </summary>
        protected virtual UniTask setup()
        {
            return UniTask.CompletedTask;
        }

        /// <summary>
        /// ターゲットが発火した後の追撃。
        /// </summary>
        protected virtual UniTask followThrough()
        {
            return UniTask.CompletedTask;
        }

        public void InvokeEvent(string eventName, IReadOnlyFigure figure, object by = null)
        {
            doInvokeEvent(eventName, figure).Forget();
        }

        async UniTask doInvokeEvent(string eventName, IReadOnlyFigure figure)
        {
            if (eventName.IsNullOrEmpty())
            {
                return;
            }

            if (DelaySecond > 0f)
            {
                await UniTask.Delay((int)(DelaySecond * 1000f));
            }

            // Spaces are removed everywhere, including from arguments. "Talk, Intro01" becomes
            // ["Talk","Intro01"], which calls talk(position, "Intro01").
            var signature = eventName.Replace(" ", "").Split(',');
            var isValidArg = signature.Length != 0;
            var methodName = eventName;
            if (isValidArg) { methodName = signature[0]; }
            // Lowering the first character matches EventListerner's method names, for example
            // "LeaveBossRoom" to leaveBossRoom.
            methodName = methodName.ToLowerFirstCharacter();

            var t = typeof(EventListerner);
            var m = t.GetMethod(methodName, BindingFlags.Static | BindingFlags.NonPublic);
            if (m == null)
            {
                // The exception is raised inside the forgotten task, after any delay has passed.
                throw new Exception(Game.Marker.D($"[EventTrigger] 未定義のイベント: {methodName}.").Text);
            }

            if (isValidArg && m.GetParameters().Length > 0)
            {
                // Position plus the string arguments must match the method's parameter count, or
                // reflection throws; setScenario needs "SetScenario, id, label".
                var arg1 = transform.position;
                var args = new List<object> { arg1 };
                args.AddRange(signature.Skip(1));
                m.Invoke(t, args.ToArray());
            }
            else
            {
                // Methods without parameters, such as leaveBossRoom, are called with any extra
                // arguments ignored.
                m.Invoke(t, null);
            }
        }

        public void Enable()
        {
            collider_.enabled = true;
        }

        public void Disable()
        {
            collider_.enabled = false;
        }

        [field: SerializeField] public float DelaySecond { get; set; }

        [field: SerializeField] public string Turn { get; set; }

        public void Setup(Object source)
        {
            // Turn is null when the Tiled object does not implement IStandBy.
            Turn = (source as IStandBy)?.Turn;
        }
    }
}
