/*
 * Makes the figure turn to the player while the player is within the figure's normal search range
 * and the figure is neither fighting nor moving. A frame-interval timer refreshes the in-range
 * flag, and a per-frame value watcher pushes each change of the combined condition into the
 * LookAtSystem, setting or removing the player as the high-priority aim. Both subscriptions are
 * tied to this GameObject's lifetime.
 */
using System;
using NaughtyAttributes;
using UniRx;
using UnityEngine;

namespace Views.FigureResponseHandler.FigureIk.LookAt.LookAtSystem.AdditionRule
{
    /// <summary>
    /// 死体回収クエストのNPC向けの注目ルール
    /// 近づいたらこっち見る
    /// </summary>
    public class CorpseRecyclerAdditionRule : BaseAdditionRule
    {
        [SerializeField] [Label("プレーヤーの位置確認時間間隔(Frame)")]
        private int disCheckFrameInternal_;
        
        private Transform playerTransform_;
        /// <summary>
        /// Written only by checkDistance, so it stays false when no player transform was given, and
        /// the figure then never turns to look.
        /// </summary>
        private bool isAimEnterArea_;
        private Func<bool> getFigureStatusCondition_;
        private float range_;
        
        
        /// <summary>
        /// Polled every frame; it emits the current value once and then each time the condition
        /// flips.
        /// </summary>
        private IObservable<bool> onUpdateAim_ =>
            this.ObserveEveryValueChanged(s => s.validCondition_);


        /// <summary>
        /// This is true only when figure data was supplied, the figure is out of combat and
        /// standing still, and the player is in range.
        /// </summary>
        private bool validCondition_ =>
            getFigureStatusCondition_ != null
            && getFigureStatusCondition_.Invoke()
            && isAimEnterArea_;

        protected override void selfSetUp(Info info)
        {
            playerTransform_ = info.PlayerTransform;
            if (info.FigureData != null)
            {
                getFigureStatusCondition_ = () => !info.FigureData.Infight && !info.FigureData.IsMoving;
                // Without figure data range_ stays 0, but the condition is already false because
                // no status check exists.
                range_ = info.FigureData.Template.SearchInfo.NormalSearchRange;
            }
            
            if (playerTransform_ != null)
            {
                // Distance is sampled only every disCheckFrameInternal_ frames, so entering or
                // leaving range is noticed up to that many frames late.
                Observable.IntervalFrame(disCheckFrameInternal_)
                    .Subscribe(_ =>
                    {
                        checkDistance();
                    })
                    .AddTo(gameObject);
            }

            onUpdateAim_.Subscribe(updateLook).AddTo(gameObject);
        }

        private void checkDistance()
        {
            // A strict comparison is used: with range 5, a player exactly 5 units away counts as
            // outside.
            isAimEnterArea_ = Vector3.Distance(transform.position, playerTransform_.position) < range_;
        }

        private void updateLook(bool toLook)
        {
            if (toLook)
            {
                lookAtSystem_.SetHighPriorityLookAtAim(playerTransform_);
            }
            else
            {
                lookAtSystem_.RemoveHighPriorityLookAtAim();
            }
        }
    }
    
}
