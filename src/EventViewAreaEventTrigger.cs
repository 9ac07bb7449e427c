/*
 * Plays a camera event while the player stands in an area. OnEnterByPlayer is guarded by the
 * isEnter/isExit pair so it starts once per stay, and it launches an async step. That step creates
 * a camera point from CameraSetting, places it, optionally sets the visible floors, waits for a
 * late frame stage and plays it. OnExitByPlayer cancels that event and drops the CameraEventPoint
 * reference, which is the state both paths share.
 */
using System;
using Cysharp.Threading.Tasks;
using Quabetro.CameraSystem;
using Quabetro.Dungeon;
using Quabetro.EventInvoker;
using UnityEngine;
using NaughtyAttributes;

public class EventViewAreaEventTrigger : MonoBehaviour, IFigureAreaEventHandler, IAreaEventHandler, IMoveCameraToPoint
{
    // カメラ設定
    [field: SerializeField, NaughtyAttributes.LabelAttribute("カメラ設定")]
    public string CameraSetting { set; get; } = "";

    // カメライベントポイント
    [NaughtyAttributes.LabelAttribute("カメライベントポイント")]
    public CameraEventPointAction CameraEventPoint;

    [field: SerializeField, NaughtyAttributes.LabelAttribute("カメラを指定の位置に移動させる")]
    public Vector3 MoveCameraToTargetPointFront { set; get; } = Vector3.zero;

    [HideInInspector] public float MoveCameraDistance { set; get; } = 10f;

    [HideInInspector] public Vector3 MoveCameraToTargetPointBack { set; get; } = Vector3.zero;
    /// <summary>
    /// -Vector2.one is the sentinel for leaving the camera's visible floor range untouched.
    /// </summary>
    public Vector2 ViewRange { set; get; } = -Vector2.one;

    bool IAreaEventHandler.IgnoreBlockedByField => true;

    [ReadOnly, NaughtyAttributes.LabelAttribute("エリアにいるか？")]
    public bool isEnter = false;

    [ReadOnly, NaughtyAttributes.LabelAttribute("エリアの外にいるか？")]
    public bool isExit = true;

    public void OnEnterByPlayer(IReadOnlyFigure figure) // Call by IFigureAreaEventHandler
    {
        if (CameraSetting.IsNullOrEmpty()) { return; }
        if (isExit == false) { return; }
        if (isEnter) { return; }

        isEnter = true;
        isExit = false;

        createCamera().Forget();
    }
    
    private async UniTaskVoid createCamera()
    {
        // The wait is tied to this component's destroy token. On failure only isEnter is reset;
        // isExit stays false, so a new entry needs an exit first.
        GameObject cameraEventPoint = await Toybox.Instance.CreateCamera(CameraSetting, this.GetCancellationTokenOnDestroy());
        if (cameraEventPoint.IsNull())
        {
            Logger.LogError($"指定のCameraSetting：{CameraSetting}が見つかりませんでした", "EventViewAreaEventTrigger");
            isEnter = false;
            return;
        }
        
        cameraEventPoint.transform.position = MoveCameraToTargetPointFront;
        CameraEventPoint = cameraEventPoint.GetComponent<CameraEventPointAction>();
        
        if (ViewRange != -Vector2.one)
        {
            var cameraInfo = cameraEventPoint.GetComponent<CameraEventPointInfo>();
            cameraInfo.VisibleFloor = ViewRange;
            cameraInfo.UseChangeVisibleFloor = true;
        }
        
        // Waiting until the last post-late-update stage of the frame lets the new camera point
        // finish its setup before PlayEvent.
        await UniTask.Yield(PlayerLoopTiming.LastPostLateUpdate);
        
        CameraEventPoint.PlayEvent(); // Init後に呼び出し、初期化を完成してからPlayEvent
    }

    public void OnExitByPlayer(IReadOnlyFigure figure) // Call by IFigureAreaEventHandler
    {
        isExit = true;
        
        // もしCameraEventPointが存在しない場合。ただ帰る。
        if (CameraEventPoint.IsNull()) { return; }

        // isEnter is cleared only when a camera point is held; with none, it keeps its value.
        isEnter = false;

        CameraEventPoint.CancelEvent(true);
        CameraEventPoint = null;
    }
}
