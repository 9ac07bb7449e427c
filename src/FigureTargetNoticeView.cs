/*
 * Shows a figure's target gauge above its head and plays a sound for bosses and elites when their
 * target can change. afterInit finds the head to follow and stores the gauge's default colour, or
 * turns the whole view off for the RedDragon template. SetupSubscribe hides the icon, hooks the
 * chance-start and target-change events, then turns the view off and fills the gauge. While
 * active, Update refreshes the gauge, follows the head and turns the gauge red when
 * EnabledValueControl is off.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Cysharp.Threading.Tasks;
using Game;
using NaughtyAttributes;

public class FigureTargetNoticeView : FigureCommandResponseHandler
{
    [SerializeField, Label("ターゲットアイコンオブジェクト")]
    private GameObject targetIconObject_;

    [SerializeField, Label( "ターゲットアイコンの画像" )]
    private Image targetIconImage_;

    public HorizontalGauge TargetGuage;
    public UIPlayable TargetPlayable;

    Transform followingTransform_;
    /// <summary>
    /// The view's world y at init is reused as the height above the head, so the view's starting
    /// placement sets how high it floats.
    /// </summary>
    float offsetY_;

    Color targetGuageDefaultColor_;

    protected override void afterInit()
    {
        //レッドドラゴンの場合はこのビュー自体を非アクティブにする
        if( figureData_.TemplateId.IsRedDragon() )
        {
            // Returning here leaves followingTransform_ null, so Update does nothing for this
            // figure.
            gameObject.SetActive( false );
            return;
        }

        targetGuageDefaultColor_ = TargetGuage.Color;
        if( figure_.Avatar.TryGetParts( CharacterSystem.AvatarPartsInfo.AvatarPartsType.Head, out var headTransform ) )
        {
            followingTransform_ = headTransform;
        }
        offsetY_ = transform.position.y;
    }

    public override void SetupSubscribe()
    {
        hideTargetIcon();
        figureViewModel_.OnChanceStart
            .Subscribe( _ =>
            {
                // Chance start turns the view off, and nothing here turns it on again.
                gameObject.SetActive( false );
            } )
            .AddTo( gameObject );

        if( figureViewModel_.Figure.IsBoss || figureViewModel_.Figure.IsElite )
        {
            figureViewModel_.OnCanChangeTarget
                .Subscribe( _ =>
                {
                    // The sound plays only when the target gauge is empty and the figure is
                    // targeting.
                    if( figureData_.TargetGauge.IsEmpty && figureData_.IsTargeting )
                    {
                        AudioSystem.Instance.PlaySe( "059_TargetChange", null );
                    }
                } )
                .AddTo( gameObject );
        }
        // The view starts off after subscribing, and Update runs only once it is activated.
        gameObject.SetActive( false );

        TargetGuage.SetMax( figureData_.TargetGauge.MaxValue );
        TargetGuage.SetCurrent( figureData_.TargetGauge.Value );
    }

    async UniTask setTargetIcon( Master.FigureTemplate figureTemplate )
    {
        var partyIcon = figureTemplate.Avatar.Icon;
        // The load uses the view's destroy token, so destroying the view cancels it before the
        // icon is set.
        var sprite = await Singleton<Toybox>.Instance.LoadPartyIcon( partyIcon, this.GetCancellationTokenOnDestroy() );
        targetIconImage_.SetSprite( sprite, true );
        targetIconObject_.SetActiveEx( true );
    }

    void hideTargetIcon() => targetIconObject_.SetActiveEx( false );

    void Update()
    {
        if( figureViewModel_ == null ) return;
        // Without a head part there is nothing to follow, so the gauge value and colour are not
        // refreshed either.
        if( followingTransform_ == null ) return;

        TargetGuage.SetCurrent( figureData_.TargetGauge.Value );

        //キャラクターの頭の位置を追従する
        transform.position = followingTransform_.position + Vector3.up * offsetY_;

        //ターゲットが取れるかによってゲージの色を変える
        if(figureData_.TargetGauge.EnabledValueControl)
        {
            TargetGuage.SetColor(targetGuageDefaultColor_);
        }
        else{
            TargetGuage.SetColor(Color.red);
        }

    }
}
