/*
 * Shows or hides the party plan UI in response to plan start and end events. On start it activates
 * itself and opens the title banner. On end it waits for the plan card to finish its end
 * animation, unless a new plan starts first, in which case it only clears the banner's tasks.
 */
using Command;
using CriWare;
using Cysharp.Threading.Tasks;
using Quabetro.Middleware;
using UniRx;
using UnityEngine;
using UnityEngine.U2D;

/// <summary>
/// 作戦進行中のUI
/// </summary>
public class PartyPlanView : MonoBehaviourEx, Ui.UiMediator.UiSetting.IMediatorSettingMember
{
  /// <summary>モード</summary>
  public Ui.UiMediator.UiSetting.UiMediatorControlTarget MediatorControlTarget { get; set; }

  /// <summary>開いているかどうか</summary>
  private bool isOpen_ { get; set; }

  /// <summary>画像アトラス</summary>
  [SerializeField]
  private SpriteAtlas atlas_;

  /// <summary>進行中の作戦テロップ</summary>
  private InProgressTactics inProgressTactics_;

  /// <summary>作戦進行中の作戦カード</summary>
  private PlanCard planCard_;

  protected void Awake()
  {
    inProgressTactics_ = this.GetComponentInChildren<InProgressTactics>();

    planCard_   = this.GetComponentInChildren<PlanCard>();

    GameMaster.FigureAll
      .OnStartPartyPlan
      .Subscribe( this.open )
      .AddTo( this.gameObject );

    GameMaster.FigureAll
      .OnEndPartyPlan
      .Subscribe( this.close )
      .AddTo( this.gameObject );
  }

  private void open( StartPartyPlanResponse response )
  {
    Logger.Log( "PartyPlanView: open", "hoge" );
    this.isOpen_ = true;

    this.gameObject.SetActiveEx( true );

    inProgressTactics_.Open();
  }

  private void close( EndPartyPlanResponse response )
  {
    this.doClose().Forget();
  }

  private async UniTaskVoid doClose()
  {
    this.isOpen_ = false;

    // isOpen_ was cleared just above, so it becomes true again only if open runs during the wait,
    // which means a new plan started before EndPlanAnimated was set.
    await UniTask.WaitUntil( () => ( this.planCard_.EndPlanAnimated || this.isOpen_ ) );
    if ( this.isOpen_ ) {
      this.inProgressTactics_.ClearTask();
      return;
    }

    // テロップの終了
    this.inProgressTactics_.Close().Forget();
  }

  async UniTask Start()
  {
    await UniTask.WaitUntil( () => GameMaster.Instance.GameStarted, cancellationToken : this.GetCancellationTokenOnDestroy() );

    // Once the game is running, visibility follows whether a plan is already in progress.
    this.gameObject.SetActive( GameMaster.Player.Party.PartyPlanInProgress );
  }

  public Transform GetSelfTransform() { return this.transform; }
}
