using Cysharp.Threading.Tasks;
using UnityEngine;

namespace Quabetro.Dungeon
{
    /// <summary>
    /// 任意のタイミングで当たり判定をおこない、EventListerner に登録したイベントを発火させる。
    /// EventName: EventListener に登録した名前
    /// Target: イベント実行対象
    /// Area: 当たり判定対象。マップの PlacedPrefab に Event Trigger が追加済であること。
    /// OneShot: 一回限りの実行か
    /// </summary>
    public class TrapTrigger : EventTrigger
    {
        [SerializeField] private Animator animator_ = null;

        protected override async UniTask setup()
        {
            // The hit animation finishes before any target fires.
            await animator_.PlayAsync("Hit");
        }

        protected override async UniTask followThrough()
        {
            // The reset animation is not awaited, so the trigger can be re-enabled while it plays.
            animator_.PlayAsync("Reset").Forget();
            await UniTask.CompletedTask;
        }
    }
}
