/*
 * Runs a gate that toggles between open and closed each time InvokeEvent is called. On the first
 * call, Targets are sorted into an upper and a lower group around their mean height, and each
 * starting height is stored. Opening moves every target to the mean of those stored heights, or
 * snaps them there for "OpenImmediate". Closing tweens each target back to its stored height and
 * drops lower targets to a ceiling-height step. Tweens are kept so the next call can kill them
 * first, and the Enable and Disable calls do nothing.
 */
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using Quabetro.EventInvoker;
using UnityEngine;

namespace Quabetro.Dungeon
{
    /// <summary>
    /// 水門。イベントによって開閉する
    /// </summary>
    public class FloodGate : MonoBehaviour, IEventTrigger, IWorker, IEventInvokable
    {
        enum StatusTypes
        {
            /// <summary>
            /// 閉じている
            /// </summary>
            Closed,
            /// <summary>
            /// 開いている
            /// </summary>
            Opend,
        }

        [Header("アニメーション制御器")]
        [SerializeField] Animator animator_ = null;

        public float DelaySecond { get; set; }

        public List<GameObject> Targets { get; } = new List<GameObject>();

        /// <summary>
        /// Starting world y of each target, recorded once at first invocation.
        /// </summary>
        readonly Dictionary<GameObject, float> up_ = new Dictionary<GameObject, float>();
        readonly Dictionary<GameObject, float> down_ = new Dictionary<GameObject, float>();
        readonly List<Tweener> tasks_ = new List<Tweener>();

        StatusTypes status_;
        /// <summary>
        /// Movement speed in units per second: moving 1 unit takes 1 / 0.2 = 5 seconds.
        /// </summary>
        float perSecond_ => .2f;

        IEventInvokable.SerialInfo IEventInvokable.Serial { get; set; }

        void IEventInvokable.Disable()
        {
        }

        void IEventInvokable.Enable()
        {
        }

        void initialize()
        {
            // With Targets empty, Average throws.
            var averageHeight = Targets.Average(v => v.transform.position.y);
            foreach (var target in Targets)
            {
                // A target exactly at the mean goes into down_. For heights 0 and 4 the mean is 2,
                // so 4 goes up and 0 goes down.
                if (target.transform.position.y > averageHeight)
                {
                    up_.Add(target, target.transform.position.y);
                }
                else
                {
                    down_.Add(target, target.transform.position.y);
                }
            }
        }

        async void IEventInvokable.InvokeEvent(string eventName, IReadOnlyFigure figure, object by)
        {
            // Runs only while both maps are empty, so targets added later are never recorded.
            if (up_.Count == 0 && down_.Count == 0)
            {
                initialize();
            }

            await UniTask.WaitUntil(() => this.gameObject.activeInHierarchy);

            // Killing running tweens leaves targets where they stopped, and the new tweens start
            // from there.
            stop();

            switch (status_)
            {
                case StatusTypes.Closed:
                    // "OpenImmediate" opens silently and places targets at once without tweening.
                    await open(!eventName.IsNullOrEmpty() && eventName.Equals("OpenImmediate"));
                    break;
                case StatusTypes.Opend:
                    await close();
                    break;
            }
        }

        void stop()
        {
            foreach (var task in tasks_)
            {
                task.Kill();
            }

            tasks_.Clear();
        }

        async UniTask open(bool silent = false)
        {
            if (!silent)
            {
                playSe();
            }
            await animator_.PlayAsync("Open");

            // The mean of the stored heights: 0 and 4 give 2.
            var height = (up_.Sum(v => v.Value) + down_.Sum(v => v.Value)) / (up_.Count + down_.Count);
            foreach (var target in Targets)
            {
                if (silent)
                {
                    target.transform.SetLocalPositionY(height);
                }
                else
                {
                    // Duration scales with distance at perSecond_, so nearer targets arrive
                    // sooner.
                    var task = target.transform.DOLocalMoveY(height, Mathf.Abs(target.transform.position.y - height) / perSecond_);
                    tasks_.Add(task);
                }
            }

            // The status changes as soon as the tweens start, not when they finish.
            status_ = StatusTypes.Opend;
        }

        async UniTask close()
        {
            playSe();
            await animator_.PlayAsync("Close");

            foreach (var target in Targets)
            {
                // Targets missing from both maps are left where they are.
                if (up_.TryGetValue(target, out var height) || down_.TryGetValue(target, out height))
                {
                    var second = Mathf.Abs(target.transform.position.y - height) / perSecond_;
                    if (down_.ContainsKey(target))
                    {
                        // Lower targets drop to the nearest ceiling-height multiple below. For a
                        // ceiling height of 3, a stored height of 4 gives an offset of 1 and a
                        // target of 3, with 5 extra seconds.
                        var offset = Mathf.Abs(height % Tiled.Layer.CeilingHeight);
                        height -= offset;
                        second += offset / perSecond_;
                    }

                    var task = target.transform.DOLocalMoveY(height, second);
                    tasks_.Add(task);
                }
            }

            status_ = StatusTypes.Closed;
        }

        void playSe()
        {
            MonoSingleton<AudioSystem>.Instance.PlaySe("083_EarthquakeSmall", null);
        }
    }
}
