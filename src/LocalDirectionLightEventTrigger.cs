/*
 * Blends the global directional light while the player is inside an area. On entry it records the
 * current global light name in DefaultLightSetting and blends to LocalLightSetting over
 * EnterBlendDuration. On exit it blends back to the recorded name over ExitBlendDuration and
 * clears it. Both transitions share one cancellation source, so starting either one cancels a
 * blend that is still running.
 */
using System.Threading;
using Cysharp.Threading.Tasks;
using Quabetro.EventInvoker;
using Quabetro.ShaderBase.Graphics;
using UnityEngine;
using NaughtyAttributes;

public class LocalDirectionLightEventTrigger : MonoBehaviour, IFigureAreaEventHandler, IAreaEventHandler
{
    // 侵入前のDirectionライト設定
    [field: SerializeField, NaughtyAttributes.LabelAttribute("侵入前のDirectionライト設定")]
    public string DefaultLightSetting { set; get; } = "";
    
    // 空間中のDirectionライト設定
    [field: SerializeField, NaughtyAttributes.LabelAttribute("空間中のDirectionライト設定")]
    public string LocalLightSetting { set; get; } = "";
    
    // 区間に入るときのブレンド時間
    [field: SerializeField, NaughtyAttributes.LabelAttribute("区間に入るときのブレンド時間")]
    public float EnterBlendDuration { set; get; } = 1;
    
    // 区間から出るときのブレンド時間
    [field: SerializeField, NaughtyAttributes.LabelAttribute("区間から出るときのブレンド時間")]
    public float ExitBlendDuration { set; get; } = 1;
    
    bool IAreaEventHandler.IgnoreBlockedByField => true;

    [ReadOnly, NaughtyAttributes.LabelAttribute("エリアにいるか？")]
    public bool isEnter = false;

    [ReadOnly, NaughtyAttributes.LabelAttribute("エリアの外にいるか？")]
    public bool isExit = true;

    /// <summary>
    /// Replaced on every transition after the old one is cancelled, so each blend has its own
    /// token.
    /// </summary>
    private CancellationTokenSource cancellationToken_ = null;

    public void OnEnterByPlayer(IReadOnlyFigure figure) // Call by IFigureAreaEventHandler
    {
        if (LocalLightSetting.IsNullOrEmpty()) { return; }
        if (isExit == false) { return; }
        if (isEnter) { return; }

        isEnter = true;
        isExit = false;
        
        enterArea().Forget();
    }
    
    private async UniTaskVoid enterArea()
    {
        if (cancellationToken_ is not null && cancellationToken_.IsCancellationRequested == false)
        {
            cancellationToken_.Cancel();
        }

        cancellationToken_ = new();

        // The as cast gives null if the graphics setter instance is not a GlobalLightSetter. The
        // current name is captured before the first await, so an exit right after entry already
        // has a name to return to.
        var globalLightSetter = GraphicsSetter<GameObject>.Instance as GlobalLightSetter;
        
        // to Local
        DefaultLightSetting = globalLightSetter.CurrentLoadedGlobalLightName;
        await globalLightSetter.TryLerpToTargetGlobalLight(LocalLightSetting, EnterBlendDuration, cancellationToken_.Token);
        
        await UniTask.CompletedTask;
    }
    
    private async UniTaskVoid exitArea()
    {
        if (cancellationToken_ is not null && cancellationToken_.IsCancellationRequested == false)
        {
            cancellationToken_.Cancel();
        }
        
        var globalLightSetter = GraphicsSetter<GameObject>.Instance as GlobalLightSetter;
        cancellationToken_ = new();
        
        // to Default
        await globalLightSetter.TryLerpToTargetGlobalLight(DefaultLightSetting, ExitBlendDuration, cancellationToken_.Token);
        // Clearing the name makes a later OnExitByPlayer without a new entry return early.
        DefaultLightSetting = "";
        
        await UniTask.CompletedTask;
    }

    public void OnExitByPlayer(IReadOnlyFigure figure) // Call by IFigureAreaEventHandler
    {
        isExit = true;
        
        // An empty name means no entry captured one; isEnter is then left unchanged.
        if (DefaultLightSetting.IsNullOrEmpty()) { return; }

        isEnter = false;

        exitArea().Forget();
    }
}
