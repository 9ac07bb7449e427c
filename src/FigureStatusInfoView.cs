/*
 * Drives a figure's status overlays: the plan-change banner, the player's target marker, the
 * chance marker animation and the party-plan finish bonus panel. SetupSubscribe wires field and
 * player events to these, and Update moves the target marker onto an aiming spot while it is
 * shown. finishBonus_ is summed from bonus plan tasks, reset when the party plan ends, and read by
 * showBonus, which counts up to 100 plus that bonus.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;
using UniRx;
using Cysharp.Threading.Tasks;
using TMPro;
using Game;
using DG.Tweening;
using Quabetro.Middleware;

public class FigureStatusInfoView : FigureCommandResponseHandler
{
    public UIPlayable UIPlayable;
    public Image ChanceMarkerImage;
    public Image TargetMarkerImage;

    /// <summary>
    /// Last aiming spot; it is kept when no spot is set, so the marker stays on the previous spot.
    /// </summary>
    Transform targetMarkerTransform_;

    public Image PlanTextImage;
    public Image PlanTextImageAdditive;

    public RectTransform PartyPlanFinish;
    public TextMeshProUGUI PartyPlanFinishText;

    /// <summary>
    /// Label text read at init and used as the format string, with the counted value in place of
    /// {0}.
    /// </summary>
    string defaultPartyPlanFinishText_;
    int finishBonus_;

    public UIPlayableEx BonusCountUpPlayable;

    public SpriteAtlas SpriteAtlas;

    protected override void afterInit()
    {
        ChanceMarkerImage.gameObject.SetActive( false );
        PartyPlanFinish.gameObject.SetActive( false );

        defaultPartyPlanFinishText_ = PartyPlanFinishText.text;
    }

    /// <summary>
    /// Acts only on this figure's hit by the StrongMagicalCompleteB2 skill. After 2 seconds it
    /// shows the finish panel and tweens a float from 0 to 100 plus finishBonus_ over one second,
    /// writing its whole part into the label on each update; with a bonus of 30 the label counts up
    /// to 130.
    /// </summary>
    async UniTask showBonus(Command.BeSkillHitResponse res)
    {
        if( figureViewModel_.Figure.IsSameFigureId(res.FigureId)
            && res.SkillContext.ActionSkill.Id == "StrongMagicalCompleteB2")
        {
            await UniTask.Delay( 2000 );
            PartyPlanFinish.gameObject.SetActive( true );

            var currentNum = 0.0f;

            DOTween.To(()=>currentNum, n =>currentNum = n, 100 + this.finishBonus_, 1.0f).OnUpdate(()=>
            {
                PartyPlanFinishText.text = string.Format(defaultPartyPlanFinishText_, (int)currentNum);
            });

            BonusCountUpPlayable.Play("CountUp", true);
        }
    }

    async UniTask showChanceMarker()
    {
        ChanceMarkerImage.gameObject.SetActive( true );

        // Scale 8 shrinks by 0.4 per step while above 1, and alpha grows by 1 / (8 / 0.4) = 0.05
        // per step: 18 steps take scale to 0.8 and alpha from 0.1 to 1.0.
        var scale = 8.0f;
        const float SPEED = 0.4f;

        ChanceMarkerImage.transform.localScale = new Vector3( scale, scale );
        var color = ChanceMarkerImage.color;
        color.a = 0.1f;
        ChanceMarkerImage.color = color;

        float alpha = 1 / ( ChanceMarkerImage.transform.localScale.x / SPEED );

        // Each step waits one frame, so the animation's length depends on the frame rate.
        while( ChanceMarkerImage.transform.localScale.x > 1 )
        {
            var currentScale = ChanceMarkerImage.transform.localScale;
            ChanceMarkerImage.transform.localScale = new Vector3( currentScale.x - SPEED, currentScale.y - SPEED );
            color = ChanceMarkerImage.color;
            color.a += alpha;
            ChanceMarkerImage.color = color;
            await UniTask.Yield();
        }
    }

    void Update()
    {
        // The marker is only positioned while shown, and the aiming spot is picked relative to the
        // player figure's position.
        if( TargetMarkerImage.gameObject.activeInHierarchy )
        {
            if( figure_.AimingInfo.IsAimingSpotSet )
            {
                targetMarkerTransform_ = figure_.AimingInfo.GetAimingSpot( GameMaster.Player.Figure.Position.ToUnity() );
            }

            if( targetMarkerTransform_ != null )
            {
                TargetMarkerImage.transform.position = targetMarkerTransform_.position;
            }
        }
    }

    public override void SetupSubscribe()
    {
        GameMaster.FigureAll.OnChangePlan
            .Where( res => !res.PlanKey.IsNullOrEmpty() && figureData_.IsSameFigureId( res.FigureId ) )
            .Subscribe( res =>
            {
                // The sprite name is ModeInfoText followed by the current plan, read from the view
                // model rather than from the event.
                var currentPlanSprite = this.SpriteAtlas.GetSpriteByCache("ModeInfoText"+ figureViewModel_.Figure.CurrentPlan);
                this.PlanTextImage.sprite = currentPlanSprite;
                this.PlanTextImageAdditive.sprite = currentPlanSprite;
                this.UIPlayable.Play("ShowSwitchPlan");
            }
        ).AddTo(this.gameObject);

        GameMaster.FigureAll.OnUpdateTarget
            .Subscribe( res =>
            {
                // Only the player's target changes count; the marker shows when this figure
                // becomes that target and hides when another figure does.
                var isThisFigureTarget = GameMaster.Player.Figure.IsSameFigureId( res.FigureId );
                if( !isThisFigureTarget ) return;

                var show = figureData_.IsSameFigureId( res.TargetFigureId );
                TargetMarkerImage.gameObject.SetActiveEx( show );
            }
        )
        .AddTo(this.gameObject);

        GameMaster.FigureAll.OnChanceStart
            .Subscribe( _ =>
            {
                showChanceMarker().Forget();
            }
        )
        .AddTo(this.gameObject);

        GameMaster.FigureAll.OnChanceEnd
            .Subscribe( _ =>
            {
                // Hides the marker even while its shrink loop is still running.
                ChanceMarkerImage.gameObject.SetActive( false );
            }
        )
        .AddTo(this.gameObject);

        // The bonus is replaced by the sum of BonusForDisplay over each new task list.
        GameMaster.Player.OnUpdateBonusPlanTask
            .Subscribe( list => { this.finishBonus_ = list.Sum(task=>task.BonusForDisplay);})
            .AddTo( this.gameObject );

        GameMaster.FigureAll.OnEndPartyPlan
            .Subscribe( res =>
            {
                // Clearing the bonus makes the next count end at 100 until new bonus tasks arrive.
                PartyPlanFinish.gameObject.SetActive( false );
                this.finishBonus_ = 0;
            }
        )
        .AddTo(this.gameObject);
    }
}
