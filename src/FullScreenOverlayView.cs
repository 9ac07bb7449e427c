/*
 * Runs the full-screen overlays: name-matched pause and clear screens, boss and elite defeat
 * messages, boss arrival, damage, dying and hazard effects, a top-layer color fade, and the
 * player's life status. Awake hides every overlay and subscribes to the UI overlay and fade
 * streams and to the player's death and revival. Overlay fades run through canvasFade. hideAll
 * advances fadeVersion_, which makes any fade still running stop touching the alpha.
 */
using Cysharp.Threading.Tasks;
using Quabetro.Middleware;
using System;
using UnityEngine;
using Views.GameResidentUi.ShowMessageView.FullScreenOverlayView;
using static Command.OverlayViewFadeResponse.Types;
using UniRx;
using NaughtyAttributes;
using Game;
using Ui.UiMediator.UiSetting;

public class FullScreenOverlayView : UiMediatorMember
{
	/// <summary>
	/// show searches these in list order by name substring, so the first match wins.
	/// </summary>
	public CanvasGroup[] OverOverlayList;

    [Label("ダメージを受ける演出")]
    [SerializeField]
    DamageEffect damageEffect_ = default;

    [Label("瀕死状態の演出")]
    [SerializeField]
    DyingEffect dyingEffect_ = default;
    public CanvasGroup HazardEffect;

    [Header("BornBoss")]
    [SerializeField]
    UIPlayableEx bornBoss_ = default;

    [Label("中ボスが倒れたメッセージ")]
    [SerializeField]
    DelayAnimationMessage eliteWasDestroyedMessage_ = default;

    [Label("ボスが倒れたメッセージ")]
    [SerializeField]
    DelayAnimationMessage bossWasDestroyedMessage_ = default;

    [Header("StartOperation")]
    [SerializeField]
    UIPlayableEx startOperation_ = null;
    public override UiMediatorControlTarget MediatorControlTarget { get; set; }

    [Label("生命状態の表示")]
    [SerializeField] [AllowNesting]
    LifeStatus lifeStatus_ = default;
    [Label("最上階のフェイド")]
    [SerializeField] [AllowNesting]
    OverlayViewFade overlayViewFade_ = default;
	private void Awake() {
        hideAll();
        HazardEffect.alpha = 0.0f;
		lifeStatus_.Init();
        // The screen overlays and fades the UI sends, and the player's death and revival.
        var view = GameManager.Ui.ViewObservable;
        view.OnOpenScreenOverlay.Subscribe(doOpenScreenOverlay).AddTo(this);
        view.OnOverlayViewFade.Subscribe(doOverlayViewFade).AddTo(this);
        GameMaster.FigureAll.OnDeath.Where(res => res.FigureId == GameMaster.ReadField.Player.Id).Subscribe(_ => lifeStatus_.OnDead()).AddTo(this);
        GameMaster.FigureAll.OnRevive.Where(res => res.FigureId == GameMaster.ReadField.Player.Id).Subscribe(_ => lifeStatus_.OnRevive().Forget()).AddTo(this);
	}

	void doOpenScreenOverlay(Command.OpenScreenOverlayResponse res)
	{
        // The operation mode is switched and the overlay shown before world time stops.
        GameMaster.Player.ChangeOperationMode(Player.OperationMode.GameClear);
		show(res.Key);
        GameMaster.Instance.StopWorldTime();
    }

    async UniTask doStartPartyPlan(Command.StartPartyPlanResponse res)
    {
        // "Open" is awaited, while "Close" is started without waiting.
        startOperation_.CommandType = UIPlayableEx.CommandTypes.Stack;
        await startOperation_.PlayAsync("Open", true);
        startOperation_.PlayAsync("Close", true).Forget();
    }

    void doAmbientEventNotice(AmbientEventType type)
    {
        // Any type other than these two does nothing.
        switch(type)
        {
            case AmbientEventType.OnDeathBoss:
                playGameClear();
                break;
            case AmbientEventType.OnDeathElite:
                playEliteWasDestroy();
                break;
        }
    }

    void playGameClear()
    {
        bossWasDestroyedMessage_.Play().Forget();
    }

    void playEliteWasDestroy()
    {
        eliteWasDestroyedMessage_.Play().Forget();
    }

    async UniTaskVoid doCreateBoss(Command.CreateFigureResponse _)
    {
        bornBoss_.Play("In",true);
        // Waiting one frame lets the "In" clip start before world time stops. The 2000 ms delay
        // uses unscaled time, so it does not depend on Time.timeScale.
        await UniTask.Yield();
        GameMaster.Instance.StopWorldTime();
        await UniTask.Delay(2000, DelayType.UnscaledDeltaTime);
        GameMaster.Instance.PlayWorldTime();
    }

    void doDangerousPartyMember(int figureId)
    {
        // A non-positive id clears the hazard tint. Otherwise the tint is set to 0.3 only when
        // IsMarcille is true for the figure's template.
        if (figureId > 0)
        {
            var figure = GameMaster.ReadField.GetFigure(figureId);

            if (HackPatchExtension.IsMarcille(figure.TemplateId))
            {
                HazardEffect.alpha = 0.3f;
                return;
            }
        }

        HazardEffect.alpha = 0.0f;
    }

    void doDamage(Command.DamageResponse res)
    {
        // IsDying is read before the effect runs. The dying sound plays only when the player was
        // already dying as the hit arrived.
        var oldValue = GameMaster.Player.Figure.IsDying;
        damageEffect_.OnDamage(res, oldValue).Forget();

        if (oldValue)
            MonoSingleton<AudioSystem>.Instance.PlaySe("188_Dying2");
    }

    // Advanced by hideAll so that fades started earlier stop touching the alpha.
    int fadeVersion_;

    async UniTask canvasFade(CanvasGroup canvasGroup, int maxFrame = 42, float start = 1f, float end = 0f)
    {
        var version = fadeVersion_;
        canvasGroup.alpha = start;

		var delta = 0;
		// The step is the larger endpoint divided by maxFrame. For example, show uses 150 frames
		// from 0 to 1, adding 1/150 per frame, while the defaults subtract 1/42 per frame from 1.
		var alphaPerFrame = start > end? start / maxFrame: end / maxFrame;
        while (delta < maxFrame)
        {
            canvasGroup.alpha += start > end? -alphaPerFrame: alphaPerFrame;
            delta++;
			
            await UniTask.WaitForEndOfFrame(this.GetCancellationTokenOnDestroy());
            // A hideAll after this fade began makes it return without snapping to end.
            if (version != fadeVersion_)
                return;
        }

        // Snaps the alpha to end after the loop.
        canvasGroup.alpha = end;
    }
    

    // ゲームポーズ状態
    void doGamePause(bool isPaused)
    {
        // Pausing shows the overlay whose name contains "GamePause". Unpausing hides every
        // overlay.
        if(isPaused)
        {
            show("GamePause");
        }
        else
        {
            hideAll();
        }
    }

    void hideAll()
    {
        fadeVersion_++;
		foreach (var overlay in OverOverlayList) {
			overlay.Hide();
		}
    }
    
    void show(string name)
    {
        hideAll();
        foreach(var overlay in OverOverlayList)
        {
            // If no name matches, every overlay stays hidden after hideAll.
            if (overlay.name.Contains(name))
            {
                canvasFade(overlay, 150, 0f, 1f).Forget();
                break;
            }
        }
    }

    void doOverlayViewFade(Command.OverlayViewFadeResponse res)
    {
        // Other fade types are ignored.
        switch (res.Type)
        {
            case FadeType.FadeIn:
                overlayViewFade_.FadeIn(res.Color.ToUnity(),res.Second).Forget();
                break;
            case FadeType.FadeOut:
                overlayViewFade_.FadeOut(res.Color.ToUnity(),res.Second).Forget();
                break;
        }
    }
}
