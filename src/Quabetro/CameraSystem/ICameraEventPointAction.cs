using Cysharp.Threading.Tasks;
using System.Threading;
using UnityEngine;

namespace Quabetro.CameraSystem
{
    /// <summary>
    /// Camera action run at an event point.
    /// </summary>
    public interface ICameraEventPointAction
    {
        /// <summary>
        /// Has a setter, so the transform can be given from outside.
        /// </summary>
        Transform Transform { get; set; }

        /// <summary>
        /// カメラのイベントに影響してもやることがあるかどうかの判定
        /// </summary>
        /// <returns>影響してもやることが終わったらtrue</returns>
        UniTask IsDonePlayCameraEvent(CancellationToken token);
        /// <summary>
        /// カメラのイベントが終わったかどうかの判定
        /// </summary>
        /// <returns></returns>
        UniTask IsCameraEventEnd(CancellationToken token);
        /// <summary>
        /// カメライベントイベント中かどうか
        /// </summary>
        /// <returns></returns>
        bool IsOnEventingState();
        /// <summary>
        /// 特定の条件で自動的にイベント停止する距離割合を設定する
        /// </summary>
        /// <param name="cancelData"></param>
        void SetAutoCancelWithDistance(AutoCancelWithDistanceInfo cancelData);
        /// <summary>
        /// イベント開始
        /// </summary>
        void PlayEvent();
        /// <summary>
        /// イベントを終了するのかしないのか
        /// </summary>
        /// <param name="forceCancel"></param>
        void CancelEvent(bool forceCancel = true);
    }
}
