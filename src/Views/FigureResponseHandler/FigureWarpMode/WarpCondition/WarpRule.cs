/*
 * Wires warp triggers to moving a party member near the player. StartSubscribe hooks four
 * conditions to the figure's destroy token. Each trigger runs checkWarpFlow, which allows one
 * pending warp at a time, can wait for action recovery, asks a calculator for a goal and passes it
 * to the Warp callback. A per-warp watcher aborts the wait if the figure dies.
 */
using System;
using System.Threading;
using Cysharp.Threading.Tasks;
using Quabetro.Dungeon;
using Game;
using UniRx;
using UnityEngine;

namespace Views.FigureResponseHandler.FigureWarpMode.WarpCondition
{
    /// <summary>
    /// Inputs for WarpRule: the figure to move and the callback that moves it to a given position.
    /// </summary>
    public struct WarpRuleInfo
    {
        public IReadOnlyFigure Figure;
        public Action<Vector3> Warp;

        public static WarpRuleInfo Default(IReadOnlyFigure figure, Action<Vector3> warp)
        {
            return new WarpRuleInfo()
            {
                Figure = figure,
                Warp = warp
            };
        }
    }

    /// <summary>
    /// ワープポリシー
    /// </summary>
    public class WarpRule
    {
        /// <summary>
        /// Stays true while a warp is pending; it is cleared when the warp completes or the figure
        /// dies.
        /// </summary>
        private bool isWaitToWarp_;

        private readonly WarpRuleInfo info_;

        private readonly WhenTooFarFromPlayer tooFarFromPlayer_;
        private readonly WhenInvisible whenInvisible_;
        private readonly WhenEnterRoom whenEnterRoom_;
        private readonly WhenHeightOffsetOverOneFloor whenHeightOffsetOverOneFloor_;

        private readonly PlayerNearPositionCalculator
            playerNearPositionCalculator_ = new PlayerNearPositionCalculator();

        private readonly NearToPartyMember
            nearToPartyMember_ = new NearToPartyMember();

        public WarpRule(WarpRuleInfo info)
        {
            Log("Warp Rule Init");
            info_ = info;
            tooFarFromPlayer_ = new WhenTooFarFromPlayer(info.Figure);
            whenInvisible_ = new WhenInvisible(info.Figure);
            whenEnterRoom_ = new WhenEnterRoom(info.Figure);
            whenHeightOffsetOverOneFloor_ = new WhenHeightOffsetOverOneFloor(info.Figure);
        }

        public void StartSubscribe()
        {
            Log("Start Warp Subscribe");
            
            // Only non-player figures whose party contains the player get warp triggers. Entering
            // a room warps without waiting for the current action, while the other three triggers
            // wait.
            if (!info_.Figure.Data.IsPlayer && info_.Figure.Data.Party.ContainsPlayer)
            {
                _ = tooFarFromPlayer_.SetSubscribe(() => { checkWarpToPlayer().Forget(); })
                    .AddTo(info_.Figure.CancellationTokenWhenDestroyed);
                _ = whenInvisible_.SetSubscribe(() => { checkWarpToPlayer().Forget(); })
                    .AddTo(info_.Figure.CancellationTokenWhenDestroyed);
                _ = whenEnterRoom_.SetSubscribe(() => { checkWarpToPlayer(false).Forget(); })
                    .AddTo(info_.Figure.CancellationTokenWhenDestroyed);
                _ = whenHeightOffsetOverOneFloor_.SetSubscribe(() => { checkWarpToPlayer(true).Forget(); })
                    .AddTo(info_.Figure.CancellationTokenWhenDestroyed);
            }   
        }

        private async UniTask checkWarpToPlayer(bool waitAction = true)
        {
            await checkWarpFlow(playerNearPositionCalculator_.GetPosition, waitAction);
        }
        private async UniTask checkWarpToPartyMember()
        {
            nearToPartyMember_.ReferencePosition = info_.Figure.Data.PartyMembers.RandomAt().Position.ToUnity();
            await checkWarpFlow(nearToPartyMember_.GetPosition, waitAction: false);
        }

        private async UniTask checkWarpFlow(Func<CancellationToken, UniTask<Vector3>> getWarpGoalPosition, bool waitAction)
        {
            Log("Warp Check");
            // Returns early when a warp is already pending or the figure is dead, so overlapping
            // triggers collapse into one warp.
            if (isWaitToWarp_ || info_.Figure.Data.IsDeath)
                return;

            isWaitToWarp_ = true;
            var deathCts = createDeathCheck(info_.Figure.CancellationTokenWhenDestroyed, onDeath: () => isWaitToWarp_ = false);
            // The flow token is cancelled on destroy or on death; this aborts the wait and the
            // position search, and the cancellation propagates out of this method.
            var cts = CancellationTokenSource.CreateLinkedTokenSource(info_.Figure.CancellationTokenWhenDestroyed, deathCts.Token);
            try
            {
            // アクション中にワープするのをやめてみる
            if (waitAction) await UniTask.WaitUntil(() => info_.Figure.Data.IsActionRecoveryFrameOver, PlayerLoopTiming.Update, cts.Token);
            var warpGoal = await getWarpGoalPosition(cts.Token);

            info_.Warp(warpGoal);
            isWaitToWarp_ = false;
            Log("Warp Check End");
            }
            finally
            {
                // Cancel comes before Dispose because cancelling deathCts also cancels the
                // watcher's linked token, which ends keepCheckDeath; disposing alone would not
                // stop the watcher.
                deathCts.Cancel();
                deathCts.Dispose();
                cts.Dispose();
            }
        }
        
        /// <summary>
        /// Starts keepCheckDeath in the background and returns the source it cancels on death; the
        /// linked source it loops on is disposed when the loop ends.
        /// </summary>
        private CancellationTokenSource createDeathCheck(CancellationToken checkCancel, Action onDeath)
        {
            var deathCts = new CancellationTokenSource();
            var cts = CancellationTokenSource.CreateLinkedTokenSource(deathCts.Token, checkCancel);
            keepCheckDeath(deathCts, cts.Token, onDeath).SuppressCancellationThrow().ContinueWith(_ => cts.Dispose()).Forget();
            return deathCts;
        }

        /// <summary>
        /// Checks IsDeath once per yield. On death it cancels deathCts and calls onDeath; because
        /// checkCancel is linked to deathCts, the next Yield throws and the loop ends, so onDeath
        /// runs at most once.
        /// </summary>
        private async UniTask keepCheckDeath(CancellationTokenSource deathCts, CancellationToken checkCancel, Action onDeath)
        {
            while (true)
            {
                if (info_.Figure.Data.IsDeath)
                {
                    Log("Warp Check On Death");
                    deathCts.Cancel();
                    onDeath();
                }
                await UniTask.Yield(checkCancel);
            }
        }

        public static void Log(string msg)
        {
            Logger.Log(msg, nameof(LogColor.FigureWarpMove));
        }
        /// <summary>
        /// Wraps msg in a rich-text colour tag; red, for example, gives
        /// &lt;color=#FF0000&gt;msg&lt;/color&gt;.
        /// </summary>
        public static void Log(string msg, Color color)
        {
            Logger.Log($"<color=#{ColorUtility.ToHtmlStringRGB(color)}>{msg}</color>", nameof(LogColor.FigureWarpMove));
        }
    }
}
