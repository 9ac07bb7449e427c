/*
 * Moves a portcullis between its raised and lowered points when acted on, then plays the visual
 * process for the state it reaches. initByAwake starts it raised and Opened. Each onAct first runs
 * the floor-layer process, then moves the shutter over several frames toward the other point,
 * flips state_ and applies the matching visual process. isActing drops any call made while a move
 * is running. isBroken drops all later calls and stops a running move at its next frame.
 */
using System;
using UnityEngine;
using Cysharp.Threading.Tasks;
using Quabetro.Dungeon;
using Quabetro.Dungeon.ObjectGroup.ExtraProcess;

public class DragonPortcullis : BaseGimmick, IEventInvokable, IWorker
{
    [SerializeField]
    [Header("シャッターオブジェクト")]
    private GameObject shutterObj_;
    [SerializeField]
    [Header("シャッターが降りているときの位置")]
    private Transform startPoint_;
    [SerializeField]
    [Header("シャッターが上がっているときの位置")]
    private Transform endPoint_;
    [SerializeField]
    [Header("シャッターの速さ/毎秒")]
    private float shutterSpeed_ = 1f;
    [SerializeField]
    [Header("シャッターの見た目の状態制御機能")]
    private ExtraProcessHelper PortcullisExtraProcessHelper;

    private PortcullisState state_;
    
    public IEventInvokable.SerialInfo Serial { get; set; }
    private bool isActing = false;
    private bool isBroken = false;

    protected override void initByAwake()
    {
        // 開いた状態に初期化
        shutterObj_.transform.position = endPoint_.position;
        // Matches the raised starting position, so the first onAct lowers the shutter.
        state_ = PortcullisState.Opened;
    }

    protected override async UniTask onAct(IReadOnlyFigure figure)
    {
        // 処理中は処理しない
        if (isActing || isBroken)
        {
            return;
        }
        
        // 順序関係が曖昧になりそうだったので、処理中に変更する
        // 格子が移動している途中で処理中フラグをオンにすると、2回目の処理を受け付けない  
        PortcullisExtraProcessHelper?.TryDoProcess("ChangeFloorLayerSettingProcess");
        
        // 処理中フラグをオンにする
        isActing = true;
        
        // 移動距離から動く時間を計算
        var dis = Vector3.Distance(startPoint_.position, endPoint_.position);
        // Duration is distance over speed: points 3 apart at speed 1.5 give 2 seconds of travel.
        var moveTime = dis / shutterSpeed_;
        var timeCount = 0f;
        
        // 移動中, 経過した時間を取得
        while (timeCount < moveTime)
        {
            // Accumulating deltaTime makes travel time independent of frame rate, and Clamp01
            // keeps the last frame from overshooting the target point.
            timeCount += Time.deltaTime;
            var t = Mathf.Clamp01(timeCount / moveTime);
            // Closed means the shutter sits at startPoint_, so it is raised toward endPoint_;
            // otherwise it is lowered.
            if (state_ == PortcullisState.Closed)
            {
                shutterObj_.transform.position = Vector3.Lerp(startPoint_.position, endPoint_.position, t);
            }
            else
            {
                shutterObj_.transform.position = Vector3.Lerp(endPoint_.position, startPoint_.position, t);
            }

            if (isBroken)
            {
                // 破壊されたら移動終了
                break;
            }
            
            // 一旦処理かえす
            await UniTask.Yield();
        }

        // 最終的な状態に
        if (state_ == PortcullisState.Opened)
        {
            // This runs whether the loop finished or stopped on isBroken, so the state flips
            // either way.
            state_ = PortcullisState.Closed;
        } 
        else
        {
            state_ = PortcullisState.Opened;
        }

        setDoorExtraProcessHelperWithState(state_);
        
        // 処理中のフラグをオフにする
        isActing = false;
    }

    public void InvokeEvent(string eventName, IReadOnlyFigure figure, object by = null)
    {
        // eventName and by are ignored, and onAct is started without being awaited, so this
        // returns before the move ends.
        onAct(figure);
    }

    public void Disable() { }

    public void Enable() { }

    public void SetBroken()
    {
        // Blocks every later onAct and ends a running move after its current frame.
        isBroken = true;
    }

    private void setDoorExtraProcessHelperWithState(PortcullisState state)
    {
        // Opened plays the open process and Closed plays the locked default process; nothing
        // happens without a helper.
        switch (state)
        {
            case PortcullisState.Opened:    // 開いた状態
                PortcullisExtraProcessHelper?.TryDoProcess("ShutterOpenProcess");
                break;
            case PortcullisState.Closed:    // 閉じた状態
                PortcullisExtraProcessHelper?.TryDoProcess("ShutterDefaultOnLockProcess");
                break;
        }
    }

    private enum PortcullisState
    {
        Opened,
        Closed,
    }
}
