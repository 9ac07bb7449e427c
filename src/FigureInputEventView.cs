/*
 * Shows the player figure's interaction prompt and party-plan notice, and keeps the prompt above
 * the figure's head. Interaction names from the view model show the prompt with that name, or hide
 * it when the name is null or empty. Update shows the party-plan notice while the party plan is
 * completed and the figure can act, then repositions the prompt.
 */
using UnityEngine;
using UniRx;
using TMPro;
using Game;
using CharacterSystem;
using Quabetro.Middleware;
using NaughtyAttributes;

public class FigureInputEventView : FigureCommandResponseHandler
{
    [SerializeField,Label("Interaction Uiオブジェクト")]
    private Transform interactionInfoTransform_;

    [SerializeField,Label("頭から離れる距離")]
    private float offsetFromHead_; 

    public UIPlayableEx InteractionInfoPlayable;
    public TextMeshProUGUI InteractionText;
    public UIPlayableEx PartyPlanInfoPlayable;

    protected override void afterInit()
    {
        InteractionInfoPlayable.CommandType = UIPlayableEx.CommandTypes.Stack;
    }

    public override void SetupSubscribe()
    {
        // Only the player figure listens for interactions, so other figures' prompts are never
        // shown through this handler.
        if( figureData_.IsPlayer )
        {
            figureViewModel_.OnUpdateInteraction
                .Subscribe( onUpdateInteraction )
                .AddTo( gameObject );
        }
    }

    void onUpdateInteraction( string displayName )
    {
        if( string.IsNullOrEmpty( displayName ) )
        {
            InteractionInfoPlayable.Play( "Hide", true );
        }
        else
        {
            InteractionText.SetText( displayName, true );
            InteractionInfoPlayable.Play( "Show", true );
        }
    }

    void Update()
    {
        // Play is called every frame with the wanted state, so the notice follows plan completion
        // and CanAction without events.
        if( figureData_.IsPlayer )
        {
            var show = GameMaster.Player.Party.PartyPlanCompleted;
            show &= figureData_.CanAction;
            PartyPlanInfoPlayable.Play( show ? "Show" : "Hide", false );
        }

        updateInteractionPosition();
    }

    void updateInteractionPosition()
    {

        // An inactive prompt is not moved, which skips the head lookup and camera work.
        if( !interactionInfoTransform_.gameObject.activeInHierarchy )
        {
            return;
        }

        Transform aHeadTransform;

        // Without a head part or a main camera the prompt keeps its last position.
        if(figure_.Avatar.TryGetParts( AvatarPartsInfo.AvatarPartsType.Head, out aHeadTransform ))
        {
            if(Camera.main!=null)
            {
                //サークルの位置をキャラクターに同期する
                var wpos = aHeadTransform.position + Vector3.up * offsetFromHead_; //Uiサークルを頭の上にあるように調整
                var spos = Camera.main.WorldToScreenPoint( wpos ); // ワールド座標をスクリーン座標へ変換
                interactionInfoTransform_.position = Camera.main.ScreenToWorldPoint( spos ); // スクリーン座標をワールド座標へ変換
            }

        }
    }

}
