/*
 * Runs a chain of cooking steps linked both ways by AttachNextStep. Execute runs one step's
 * stepImplement under its own linked cancellation source. When the step finishes, Execute awaits
 * the next step's Execute. When the step is cancelled locally, Execute first resets the previous
 * step with onStepReExecute and then runs it again, so the whole chain finishes inside the first
 * step's Execute call. TryBackStep cancels only the step's latest local source, and only when
 * CanBack is set. Cancelling the caller's token, or going back from the first step, ends the chain
 * with false.
 */
using System;
using System.Threading;
using Cysharp.Threading.Tasks;

namespace ViewModels.CookingSystem
{
    public abstract class CookingStepBase
    {
        private       CookingStepBase             lastStep_;
        private       CookingStepBase             nextStep_;
        private       CancellationTokenSource     implementProcessCancel_;
        private readonly CommonInfo info_;
        
        // 各料理ステップが料理番組に必要とされる処理を実行する を実行する関数
        // token は処理を中断させたい時に使う
        protected abstract UniTask stepImplement(CancellationToken token);

        public CookingStepBase(CommonInfo info)
        {
            info_ = info;
        }

        /// <summary>
        /// Appends to the tail. With A→B already linked, A.AttachNextStep(C) recurses to B, which
        /// links B→C and sets C's lastStep_ to B.
        /// </summary>
        public void AttachNextStep(CookingStepBase nextStep)
        {
            if (nextStep_ == null)
            {
                nextStep_ = nextStep;
                nextStep_.lastStep_ = this;
            }
            else
            {
                nextStep_.AttachNextStep(nextStep);
            }
        }
        
        // 料理ステップを実行
        public async UniTask<bool> Execute(CancellationToken token)
        {
            info_.UpdateStep?.Invoke(this);

            // The source is linked to the caller's token, so either outside cancellation or
            // TryBackStep stops stepImplement. A fresh source is made on every run, including each
            // run again after going back.
            implementProcessCancel_ = CancellationTokenSource.CreateLinkedTokenSource(
                token,
                default);
            
            // stepImplement内で、ユーザーからの入力を要求する挙動が見られた場合、料理システムへの入力を要求する。
            // そして、新たに入力が行われるまで待機する。
            bool isCancel;
            try
            {
                isCancel = await stepImplement(implementProcessCancel_.Token).SuppressCancellationThrow();
            }
            catch (Exception)
            {
                // Destroyの非同期処理の影響で、場合によっては処理がキャンセルされる。
                isCancel = true;
            }
            
            // 自分のステップが戻るボタンで処理が中断された場合、処理を作り直す為に1つ前のステップの処理を実行する。
            if (isCancel)
            {
                // A cancel that came from the caller's token ends everything; only a local cancel
                // means going back one step.
                if (token.IsCancellationRequested) return false;
   
                if (lastStep_ != null)
                {
                    lastStep_.onStepReExecute();
                    return await lastStep_.Execute(token);
                }
                else
                {
                    return false;
                }
            }

            // 自分のステップの実行が完了した場合、1つ後のステップの処理を実行する。
            else
            {
                if (nextStep_ != null)
                {
                    return await nextStep_.Execute(token);
                }
                else
                {
                    return true;
                }
            }
        }

        protected virtual void onStepReExecute() {}
        
        // 処理をキャンセルするトークンを使って、処理を中断させる
        public bool TryBackStep()
        {
            if (!info_.CanBack) return false;

            implementProcessCancel_.Cancel();

            return true;
        }
        
        

        public class CommonInfo
        {
            public bool                          CanBack;
            public Action<CookingStepBase> UpdateStep;
        }
    }
}
