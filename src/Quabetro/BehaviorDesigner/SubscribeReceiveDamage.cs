/*
 * Action that listens to the owner's damage events while running, sends EventKey to the tree once
 * the configured damage or hit thresholds are reached, and then reports Success. OnStart
 * subscribes and onReceiveDamage accumulates. OnUpdate reads eventSend_, and OnEnd disposes the
 * subscription and clears the totals.
 */
using System;
using BehaviorDesigner.Runtime.Tasks;
using UniRx;

namespace Quabetro.BehaviorDesigner
{
    /// <summary>
    /// ダメージ観察コンポーネント  
    /// 観察中のリソースがダメージを受けると、指定の文字列イベントを送る。
    /// </summary>
    [TaskDescription("ダメージを観察" + ". \n")]
    [TaskName("ダメージを観察")]
    public class SubscribeReceiveDamage : ActionBase
    {
        /// <summary>
        /// 送る文字列イベント
        /// </summary>
        public string EventKey;

        public int SendEventDamage;
        public int SendEventDamageCount;
        
        /// <summary>
        /// イベントを送ったか
        /// </summary>
        private bool eventSend_ = false;

        private IDisposable subscribe;
        
        private int accumulateDamage_;
        private int accumulateDamageCount_;
        
        public override void OnStart()
        {
            eventSend_ = false;
            // AddTo also ties the subscription to the GameObject's lifetime, so it is disposed if
            // the object is destroyed before OnEnd.
            subscribe =  ((IObservableFigureViewModel)figureViewModel_).OnReceiveDamage
                .Subscribe(onReceiveDamage).AddTo(gameObject);
        }
        
        private void onReceiveDamage(Command.DamageResponse res)
        {
            
            // Totals persist across hits until OnEnd. With SendEventDamage 100 and a higher
            // hit-count threshold, hits of 40, 40 and 30 send the event on the third hit.
            accumulateDamage_ += res.Damage;
            accumulateDamageCount_++;

            if ((!eventSend_ && accumulateDamage_ >= SendEventDamage) || accumulateDamageCount_ >= SendEventDamageCount)
            {
                Owner.SendEvent(EventKey);
                eventSend_ = true;
            }
            
        }

        /// <summary>
        /// 判定を更新する。
        /// </summary>
        public override TaskStatus OnUpdate()
        {
            return eventSend_ ? TaskStatus.Success : TaskStatus.Running;
        }

        public override void OnEnd()
        {
            subscribe.Dispose();
            accumulateDamage_ = 0;
            accumulateDamageCount_ = 0;
            eventSend_ = false;
        }
    }
}
