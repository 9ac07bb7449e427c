/*
 * Action that locks onto the tree variable AttackerId by passing it to UpdateTarget when it
 * starts, and then always succeeds.
 */
using BehaviorDesigner.Runtime.Tasks;
using Quabetro.Ai;
using UnityEngine;

namespace Quabetro.BehaviorDesigner
{
    /// <summary>
    /// ヘイト値一番の相手に向いているターゲットを一時な変更(状態異常の「怒」により相手の変更に使う) 
    /// </summary>
    [TaskDescription("現在、ロックオンしている相手を記憶して、最後に攻撃してきた相手をロックオンする.\nsuccess: 常に.")]
    public class TemporarilyChangeTarget : ActionBase
    {
        public override void OnStart() // node内処理を実行する前に呼ばれる(別のノードからの戻りの際、返りのOnUpdata前に呼ばれる)
        {
            // The unboxing cast throws if the variable does not hold an int.
            figureViewModel_.UpdateTarget((int)Owner.GetVariable("AttackerId").GetValue(), false);
        }

        public override TaskStatus OnUpdate()
        {
            return TaskStatus.Success;
        }
    }
}
