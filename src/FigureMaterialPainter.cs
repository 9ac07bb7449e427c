/*
 * Passes a figure's material effect requests to the avatar's material painter. Initialization
 * starts the renderer cache setup without awaiting it. Material setting events from the view model
 * go through onMaterialSettingEvent, which the interaction outline path also uses. Death and
 * revive share one cancellation source, so a newer run stops the one before it.
 */
using Cysharp.Threading.Tasks;
using DG.Tweening;
using Command;
using System;
using System.Threading;
using UnityEngine;
using UniRx;

/// <summary>
/// 表示されているキャラ (プレイヤーや敵)のマテリアルを書き換える。
/// 主にマテリアルエフェクトを制御するためのClassを呼び出す
/// </summary>
public class FigureMaterialPainter : FigureCommandResponseHandler
{
    /// <summary>
    /// 死亡処理をキャンセルするための CancellationTokenSource
    /// </summary>
    private CancellationTokenSource deathProcessCancel_ = null;

    protected override void afterInit()
    {
        // Started without awaiting, so later material calls may begin before the cache setup
        // finishes.
        figure_.Avatar.MaterialPainter.SettingRendererCache(figure_.GameObject, figure_).Forget();
    }

    /// <summary>The skill events' material responses (AddMat, RemoveMat, ChangeMat) paint the figure.</summary>
    public override void SetupSubscribe()
    {
        // Each event starts an async task that is not awaited, so several material changes may
        // overlap.
        figureViewModel_.OnMaterialSettingEvent.Subscribe(res => onMaterialSettingEvent(res).ForgetWithErrorHandling()).AddTo(gameObject);
    }

    /// <summary>
    /// スキルの発動イベント
    /// </summary>
    private void onStartSkillEvent()
    {
        asyncMessageReceiver_.CancelReceive();
        figure_.Avatar.MaterialPainter.SetMaterialCacheRimFadeZero();
    }

    /// <summary>
    /// 回復を受け取った時のイベント
    /// </summary>
    /// <param name="res"></param>
    private async UniTask onTakeHeal(HealEventResponse res, CancellationToken cancellationToken)
    {
        // A heal amount of zero plays no effect.
        if (res.Heal == 0)
        {
            return;
        }

        await figure_.Avatar.MaterialPainter.PlayWholeBodyColorEffect("Heal", cancellationToken);
    }

    /// <summary>
    /// Interactionの対象が更新された
    /// </summary>
    /// <param name="figureId"></param>
    private async UniTask doUpdateInteractionFigureId(int figureId)
    {
        var res = new MaterialSettingEventResponse()
        { 
            Name = "OnInteractionTargetOutline",
        };

        // The outline entry is removed when the new target is another figure; for this figure,
        // Type keeps its default value.
        if (!figureData_.IsSameFigureId(figureId))
        {
            res.Type = MaterialSettingEventResponse.Types.Type.Remove;
        }

        await onMaterialSettingEvent(res);
    }

    /// <summary>
    /// MaterialSetting命令を受け取った時の処理
    /// </summary>
    /// <param name="res"></param>
    private async UniTask onMaterialSettingEvent(MaterialSettingEventResponse res)
    {
        await figure_.Avatar.MaterialPainter.DoMaterialProcess(res.Name, res.Type, figure_.GameObject, figure_.Template.Avatar.AvatarKey, res.ActiveFrame);
    }

    /// <summary>
    /// 死亡時の処理
    /// </summary>
    /// <param name="deathCount"></param>
    private async UniTask onDeath(int deathCount)
    {
        // 前を消すことで、死亡処理を上書きする
        setDeathProcessCancel();
        await figure_.Avatar.MaterialPainter.DoOnDeathProcess(figure_.GameObject, figure_.Template.Avatar.AvatarKey, deathCount, deathProcessCancel_.Token);
    }

    /// <summary>
    /// 死亡処理用のキャンセラーを設定する
    /// _キャンセラーは上書きされるため、上書きされた場合は過去の処理はキャンセルされる。
    /// </summary>
    private void setDeathProcessCancel()
    {
        // Cancels the run in progress, if any, before replacing the source, so each death or
        // revive call stops the previous one; the first call finds null and cancels nothing.
        deathProcessCancel_?.Cancel();
        deathProcessCancel_ = new CancellationTokenSource();
    }

    /// <summary>
    /// 復活
    /// </summary>
    private async UniTask onRevive()
    {
        // 前を消すことで、死亡処理を上書きする
        setDeathProcessCancel();
        // Unlike onDeath, the death count is read from the figure's record instead of being passed
        // in.
        await figure_.Avatar.MaterialPainter.DoOnDeathProcess(figure_.GameObject, figure_.Template.Avatar.AvatarKey, figureData_.Record.DeathCount, deathProcessCancel_.Token);
    }
}
