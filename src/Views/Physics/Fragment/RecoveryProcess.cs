/*
 * Runs every fragment's recovery concurrently, then hides the fragments, allowing only one run at
 * a time.
 */
using System.Linq;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using Cysharp.Threading.Tasks;
using NaughtyAttributes;

using Views.Physics.Fragment.RecoveryProperty;

namespace Views.Physics.Fragment
{
    [System.Serializable]
    public class RecoveryProcess : FragmentProcessBase
    {
        [InfoBox("Delay → 揺る → 移動")]
        [SerializeField, Label("設定"), AllowNesting]
        private AllRecoveryPropertyFactory recoveryPropertyFactory_ = null;

        private CancellationTokenSource recoveryCancel_ = null;
        /// <summary>
        /// True from the start of Execute until the run has finished or been cancelled and cleaned
        /// up. FragmentController lets a split through while this is true.
        /// </summary>
        public bool                     IsExecuting     => recoveryCancel_ != null;


        public void Cancel()
        {
            // Fragmentの揺る時処理を避けるため、途中でRecoveryをキャンセルできる
            recoveryCancel_?.Cancel();
        }
        
        public async UniTask Execute(List<Fragment> fragments, CancellationToken cancel)
        {
            if (recoveryCancel_ == null)
            {
                // Linked to the destroy token, so either destroying the controller's GameObject or
                // calling Cancel ends the run.
                recoveryCancel_ = CancellationTokenSource.CreateLinkedTokenSource(default, cancel);
                var recovery = fragments.Select(f => f.Recovery(recoveryPropertyFactory_, recoveryCancel_.Token));
                // Cancellation ends the wait without throwing, so the fragments are still disabled
                // below.
                await UniTask.WhenAll(recovery).AttachExternalCancellation(recoveryCancel_.Token).SuppressCancellationThrow();
                
                controller_.SetFragmentEnable(false);
                
                // Cancelling and then clearing the source makes IsExecuting false again, so a new
                // Execute can start.
                recoveryCancel_.Cancel();
                recoveryCancel_ = null;
            }
        }
    }
}
