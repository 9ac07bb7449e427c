/*
 * Shows a plan card image and plays its animations in response to game events. The serialized
 * type_ chooses the wiring: a Friend card follows the Marcille figure through plan start,
 * completion, end, death and revive, while an Emeny card follows plan changes of the Minotaur
 * figure. End handling runs doOnEndAnimation, which a plan start can cancel, and sets
 * EndPlanAnimated once the End animation finishes; PartyPlanView waits on that flag. spriteName_
 * holds the last chosen sprite name for ChangeSprite.
 */
using Command;
using CriWare;
using Cysharp.Threading.Tasks;
using Quabetro.Middleware;
using Game;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

/// <summary>
/// 作戦進行中の作戦カード
/// </summary>
public class PlanCard : MonoBehaviourEx
{
  private bool planCompleted_ { get; set; }

  /// <summary>作戦カードの終了演出が出た後かどうか</summary>
  public bool EndPlanAnimated { get; private set; }

  public enum PlanCardType
  {
    Friend,
    Emeny
  }

  /// <summary>
  /// どっちの作戦カードか
  /// </summary>
  [Header("どっちの作戦カードか")]
  [SerializeField]
  private PlanCardType type_;

  /// <summary>画像アトラス</summary>
  [Header("画像アトラス")]
  [SerializeField]
  private SpriteAtlas spriteAtlas_;

  /// <summary>作戦カード</summary>
  [Header("作戦カード")]
  [SerializeField]
  private Image card_;

  /// <summary>アニメーション制御用</summary>
  [Header("アニメーション制御用")]
  [SerializeField]
  private UIPlayableEx uiPlayable_;

  /// <summary>作戦カード（アニメ用）</summary>
  [Header("作戦カード（アニメ用）")]
  [SerializeField]
  private Image cardForAnimmation_;

  /// <summary>表示する作戦カードのスプライト名</summary>
  private string spriteName_;

  /// <summary> 開いているかどうか </summary>
  private bool isOpen_ { get; set; }

  protected void Awake()
  {
    // Subscriptions are tied to this GameObject through AddTo, so they end when it is destroyed.
    switch( type_ )
    {
      case PlanCardType.Friend:
      {
        // 作戦開始
        GameMaster.FigureAll
          .OnStartPartyPlan
          .Subscribe( startPlanAnimation )
          .AddTo( this.gameObject );

        // 作戦成功
        GameMaster.Player
          .OnPartyPlanCompleted
          .Subscribe( this.completePlanAnimation )
          .AddTo( this.gameObject );
        
        // 作戦終了（失敗）
        GameMaster.FigureAll
          .OnEndPartyPlan
          .Subscribe( this.onEndPartyPlan )
          .AddTo( this.gameObject );
        
        // 蘇生
        GameMaster.FigureAll
          .OnRevive
          .Subscribe( this.onReviveAnimation )
          .AddTo( this.gameObject );
        
        // 死亡
        GameMaster.FigureAll
          .OnDeath
          .Subscribe( this.onDeathAnimation )
          .AddTo( this.gameObject );
      }
      break;
      case PlanCardType.Emeny:
      {
        GameMaster.FigureAll
          .OnChangePlan
          .Subscribe( this.endPlanAnimation )
          .AddTo( this.gameObject );
      }
      break;
    }
  }

  private void onEndPartyPlan( EndPartyPlanResponse response )
  {
    // Picks the first ended figure whose template is Marcille. A dead Marcille gets no end
    // animation, because onDeathAnimation has already shown the dead card and set EndPlanAnimated.
    var marcilleId = response.FigureIds.FirstOrDefaultFast( v => GameMaster.ReadField.GetFigure( v ).TemplateId.IsMarcille() );
    var marcille = GameMaster.ReadField.GetFigure( marcilleId );
    if ( marcille.IsDeath ) return;

    this.EndPlanAnimated = false;
    this.doOnEndAnimation( marcille ).Forget();
  }

  private async UniTaskVoid doOnEndAnimation( IReadOnlyFigureModel figure )
  {
    // [NOTE]: アイコンのスプライト変更と作戦中止演出を出す
    // ただし、キャンセルを加味し終了演出が出る状態にならない場合は、処理を抜ける
    this.isOpen_ = false;
    // isOpen_ was cleared just above, so if startPlanAnimation runs before the figure can act
    // again, the flag is true here and the end animation is dropped.
    await UniTask.WaitUntil( () => figure.CanActionByNpc );
    if ( this.isOpen_ )
    {
      return;
    }

    var planKey = figure.Template.CustomParamId;
    // Only spriteName_ changes here; card_ keeps its sprite until ChangeSprite applies this name.
    this.spriteName_ = $"Card{planKey}Default";

    if ( this.uiPlayable_ == null )
    {
      Logger.LogError( $"PlanCard UiPlayable NotFound." );
      return;
    }
    await this.uiPlayable_.PlayAsync( "End" );
    this.EndPlanAnimated = true;
  }

  private void onDeathAnimation( Command.DeathResponse response )
  {
    var marcille = GameMaster.ReadField.GetFigure( response.FigureId );
    if ( !marcille.TemplateId.IsMarcille() )
    {
      return;
    }

    var sprite = this.spriteAtlas_.GetSprite( $"Card{marcille.Template.CustomParamId}Dead" );
    this.card_.SetSprite( sprite, true );

    this.uiPlayable_.Play( "Stop" );
    // Setting the flag here lets a pending PartyPlanView close go ahead without an End animation.
    this.EndPlanAnimated = true;
  }

  private void onReviveAnimation( Command.ReviveResponse response )
  {
    var marcille = GameMaster.ReadField.GetFigure( response.FigureId );
    if ( !marcille.TemplateId.IsMarcille() )
    {
      return;
    }

    var sprite = this.spriteAtlas_.GetSprite( $"Card{marcille.Template.CustomParamId}Default" );
    this.card_.SetSprite( sprite, true );
  }

  private void startPlanAnimation( StartPartyPlanResponse response )
  {
    this.planCompleted_ = false;

    // Setting isOpen_ cancels any doOnEndAnimation still waiting from an earlier plan end.
    this.isOpen_ = true;

    var marcille = GameMaster.ReadField.Figures
      .FirstOrDefault( v => v.TemplateId.IsMarcille() );

    this.spriteName_ = $"Card{marcille.Template.CustomParamId}PlanInProgress";
    var sprite       = this.spriteAtlas_.GetSprite( this.spriteName_ );
    this.card_.SetSprite( sprite, true );
    this.uiPlayable_.Play( "Stop" );
  }

  private void completePlanAnimation( bool completed )
  {
    // すでに完了済みなら何もしない
    if( this.planCompleted_ || !completed ) return;

    // planCompleted_ makes only the first true completion of each plan swap the sprite and play
    // Completed; startPlanAnimation resets it.
    this.planCompleted_ = true;

    var marcille = GameMaster.ReadField.Figures
      .FirstOrDefault( v => v.TemplateId.IsMarcille() );
    this.spriteName_ = $"Card{marcille.Template.CustomParamId}PlanCompleted";
    var sprite = this.spriteAtlas_.GetSprite( this.spriteName_ );
    this.card_.SetSprite( sprite, true );

    this.uiPlayable_.Play( "Completed" );
  }

  private void endPlanAnimation( ChangePlanResponse response )
  {
    var minotaur = GameMaster.ReadField.GetFigure( response.FigureId );
    if ( !minotaur.TemplateId.IsMinotaur() )
    {
      return;
    }

    // An empty PlanKey runs the end animation. Any other key shows the card named from
    // CustomParamId and the key, so id 2 with key A gives Card2A.
    this.EndPlanAnimated = false;

    // 何も値が入っていないとき作戦失敗で終了演出が出る
    if ( response.PlanKey.IsNullOrEmpty() )
    {
      this.doOnEndAnimation( minotaur ).Forget();
      return;
    }

    var planKey = response.PlanKey;
    this.spriteName_ = $"Card{minotaur.Template.CustomParamId}{planKey}";
    var sprite       = this.spriteAtlas_.GetSpriteByCache( this.spriteName_ );
    this.card_.SetSprite( sprite, true );
  }

  /// <summary>
  /// 更新用スプライトを表示用に変更
  /// </summary>
  public void ChangeSprite()
  {
    // Applies whichever spriteName_ was chosen last, including the Default name set by
    // doOnEndAnimation.
    var sprite = this.spriteAtlas_.GetSprite( this.spriteName_ );
    this.card_.SetSprite( sprite, true );
  }
}
