/*
 * Drives a breakable figure's fragments from its animation. A FragmentPlay frame event flings the
 * fragments out through SplitProcess, and a FragmentRecovery event runs RecoveryProcess to bring
 * them back. Both processes hold a back-reference to this controller and call SetFragmentEnable
 * and CancelRecovery on it, so afterInit must wire them before any event arrives. The Fragment
 * list is built lazily from the serialized FragmentInfo entries on the first split or recovery,
 * and both processes share it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Cysharp.Threading.Tasks;
using NaughtyAttributes;
using UniRx;


using Views.Physics.Fragment.RecoveryProperty;
using Views.Physics.Fragment.SplitProperty;
using Views.Physics.Fragment.SplitProperty.Setting;

namespace Views.Physics.Fragment
{
    public class FragmentController : FigureCommandResponseHandler
    {
        [SerializeField, Label("破片が分離する時にOffする対象")]
        private List<GameObject> inactiveTargetOnSplit_ = null;
        
        [SerializeField, Label("破片のデータリスト")]
        [AllowNesting]
        private List<FragmentInfo> fragmentInfoList_ = null;
        private List<Fragment>     fragments_        = null;
        
        [SerializeField, Label("分離処理"), DeepNaughty]
        private SplitProcess splitProcess_ = null;
        [SerializeField, Label("参照に戻る処理")]
        [AllowNesting]
        private RecoveryProcess recoveryProcess_ = null;


        protected override void afterInit()
        {
            splitProcess_.SetController(this);
            recoveryProcess_.SetController(this);
        }

        public override void SetupSubscribe()
        {
            // The subscription is tied to this GameObject and is disposed when the GameObject is
            // destroyed.
            figure_.OnAnimationFrameEvent
                .Subscribe(onAnimationEvent)
                .AddTo(gameObject);
        }

        private void onAnimationEvent(AnimationFrameEvent animationEvent)
        {
            switch (animationEvent.Event)
            {
                case AnimationFrameEvent.EventType.FragmentPlay:
                    split(animationEvent.Key);
                    break;

                case AnimationFrameEvent.EventType.FragmentRecovery:
                    // Fire-and-forget. A second recovery event while one is running is ignored
                    // inside RecoveryProcess.
                    recovery().Forget();
                    break;
            }
        }
        
        private void split(string animationKey)
        {
            if (receiveSplit() == false) return;
            
            checkInit();
            splitProcess_.Execute(fragments_, animationKey);
        }

        /// <summary>
        /// Returns true only while this object is inactive or a recovery is running. A FragmentPlay
        /// event while the fragments are out and idle therefore does nothing.
        /// </summary>
        private bool receiveSplit() => gameObject.activeSelf == false || recoveryProcess_.IsExecuting;
        
        private void checkInit()
        {
            if (fragments_ == null)
            {
                fragments_ = new List<Fragment>();
                // Built once, so later changes to fragmentInfoList_ are not picked up.
                fragments_ = fragmentInfoList_.Select(info => new Fragment(info)).ToList();
            }
        }

        private async UniTask recovery()
        {
            checkInit();
            await recoveryProcess_.Execute(fragments_, gameObject.GetCancellationTokenOnDestroy());
        }

        public void SetFragmentEnable(bool enable)
        {
            foreach(var inactiveTarget in inactiveTargetOnSplit_)
            {
                // Targets get the inverse of enable: passing true hides them and shows this
                // object, and passing false does the reverse.
                if(inactiveTarget != null) UnityExtensions.SetActiveEx(inactiveTarget, !enable);
            }

            UnityExtensions.SetActiveEx(gameObject, enable);
        }

        public void CancelRecovery()
        {
            recoveryProcess_.Cancel();
        }
    }
}
