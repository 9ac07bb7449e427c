/*
 * Shrinks a configured set of objects to nothing over a fade time, then releases the hit target
 * through Toybox. DoReaction picks the duration from OnHitFadeInfo and hands it to a
 * fire-and-forget loop. The duration is the default when no figure id is set, otherwise the player
 * or non-player time depending on the figure looked up. The loop rescales every listed object
 * about every 10 ms.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using UnityEngine;
using Utage;

namespace ProjectileSkillInfo
{
    public class FadeReaction : HitReaction
    {
        private OnHitFadeInfo fadeInfo_;

        public FadeReaction(OnHitFadeInfo fadeInfo)
        {
            fadeInfo_ = fadeInfo;
        }

        public void DoReaction(GameObject target)
        {
            float fadeTime = getFadeTime();
            fadeAndRemove(target, fadeTime).Forget();
        }

        private float getFadeTime()
        {
            // An id of zero means no figure is targeted, so the default time is used without a
            // field lookup.
            if( fadeInfo_.TargetFigureId == 0 )
            {
                return fadeInfo_.defaultFadeSecond_;
            }

            var target = Quabetro.Middleware.GameMaster.ReadField.GetFigure(fadeInfo_.TargetFigureId);

            if( target.IsPlayer )
            {
                return fadeInfo_.hitPlayerFadeSecond_;
            }

            return fadeInfo_.hitFigureFadeSecond_;
        }
        
        private async UniTask fadeAndRemove(GameObject target, float fadeTime)
        {
            float goalTime = Time.time + fadeTime;
            // Original scales are captured once so each step scales from them instead of
            // compounding on the previous step.
            List<Vector3> oriScaleList = fadeInfo_.fadeObjList_.Select(obj => obj.transform.localScale).ToList();

            // With a fade time of zero or less the loop never runs and the target is released at
            // once.
            while( Time.time < goalTime )
            {
                for( int i = 0; i < fadeInfo_.fadeObjList_.Count ; i++ )
                {
                    // The rate runs from 1 down toward 0; e.g. fadeTime 2 with 0.5 s left gives
                    // 0.25 of the original scale.
                    float currentRate = ( goalTime - Time.time ) / fadeTime;
                    var fadeObj = fadeInfo_.fadeObjList_[i];
                    var oriScale = oriScaleList[i];
                    fadeObj.transform.localScale = oriScale * currentRate;
                }
                
                // Destroying the target cancels this delay, which ends the task before Release
                // below is reached.
                await UniTask.Delay(10, false, PlayerLoopTiming.TimeUpdate, target.GetCancellationTokenOnDestroy());
            }

            Toybox.Release(target);
        }

    }
}
