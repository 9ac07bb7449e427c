/*
 * Drives one plan task icon as a small state machine. SetStatus sets a status and an optional
 * follow-up status. onUpdate acts only when the status differs from the one it last handled: it
 * plays the matching UIPlayableEx state, swaps the icon between its off and on sprites, and then
 * moves to the follow-up status if one was given.
 */
using TMPro;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

/// <summary>
/// タスクアイテム
/// </summary>
public class TaskItem : StateMachine<TaskItem.Status>
{
  /// <summary>表示状態</summary>
  public enum Status
  {
    /// <summary>なし</summary>
    None,
    /// <summary>表示中</summary>
    In,
    /// <summary>進行中</summary>
    InProgress,
    /// <summary>完了</summary>
    Completed,
    /// <summary>
    /// 横に引いていく処理
    /// [Note]: すでに達成してるボーナスタスクが表示されていくときのアニメーションを引き出すために作成
    /// </summary>
    SlideIn,
  }

  /// <summary>変化先</summary>
  private Status next_;

  /// <summary>
  /// アイコンのID
  /// </summary>
  public string ImageId { get; set; }

  /// <summary>タスクテキスト</summary>
  public TextMeshProUGUI Text;

  /// <summary>プールされているもの</summary>
  public PoolBehaviour PoolBehaviour;

  /// <summary>アイコンアトラスから名前を指定してアイコン画像を変更する</summary>
  readonly string iconNamePrefix_ = "PlanIcon";

  /// <summary>アイコン画像</summary>
  [Header("アイコン画像")]
  [SerializeField]
  private Image icon_;

  /// <summary>IconAtlas</summary>
  [Header("IconAtlas")]
  [SerializeField]
  private SpriteAtlas atlas_;

  /// <summary>アニメーション制御</summary>
  [Header("アニメーション制御")]
  [SerializeField]
  private UIPlayableEx effecter_;

  /// <summary>達成時に流す効果音</summary>
  [Header("達成時の効果音")]
  [SerializeField]
  private string completedSe_;

  /// <summary>状態変数</summary>
  Status prev_;

  /// <summary>
  /// 状態を変化させる
  /// </summary>
  /// <param name="newStatus">変化先</param>
  /// <param name="next">変化終了後の状態</param>
  public void SetStatus( Status newStatus, Status next = Status.None )
  {
    this.setMode( newStatus );
    // next_ is used once: onUpdate switches to it and then resets it to None.
    this.next_ = next;
  }

  #region "アニメーション"
  /// <summary>
  /// UniPlayableからステートを検索して再生させる
  /// </summary>
  /// <param name="state"></param>
  private void playAnimation( string state )
  {
    effecter_.Play( state, false );
  }
  #endregion

  /// <summary>
  /// テキストの変化
  /// </summary>
  public void UpdateText( string text )
  {
    this.Text.text = text;
  }

  protected override void onUpdate( Status status )
  {
    // prev_ makes each status run its animation and icon change once, not on every update while
    // the status stays the same.
    if ( this.prev_ == status )
    {
      return;
    }

    switch ( status )
    {
      case Status.In:
      {
        this.playAnimation( "In" );
        this.setInProgressImage();
      }
      break;
      case Status.InProgress:
      {
        this.playAnimation( "InProgress" );
        this.setInProgressImage();
      }
      break;
      case Status.Completed:
      {
        this.playAnimation( "Completed" );
        this.setCompleted();
      }
      break;
      case Status.SlideIn:
      {
        // SlideIn replays the In animation without changing the icon.
        this.playAnimation( "In" );
      }
      break;
    }

    if ( this.next_ != Status.None )
    {
      // For example, SetStatus(In, Completed) plays In with the off icon, and a later update then
      // handles Completed.
      this.setMode( this.next_ );
      this.next_ = Status.None;
    }

    this.prev_ = status;
  }

  /// <summary>
  /// インプログレス用アイコンに変更
  /// </summary>
  private void setInProgressImage()
  {
    // An ImageId of 12 gives PlanIconOff12, and an empty ImageId falls back to 000. Contains is
    // used because sprites from SpriteAtlas.GetSprite are clones whose names carry a suffix.
    var spriteName = $"{ this.iconNamePrefix_ }Off{ ( this.ImageId.IsNullOrEmpty() ? "000" : this.ImageId ) }";

    if( this.icon_.sprite.name.Contains( spriteName ) ) return;

    var sprite = this.atlas_.GetSprite( spriteName );
    icon_.sprite = sprite;
  }

  /// <summary>
  /// 達成アイコンに変更
  /// </summary>
  private void setCompleted()
  {
    var spriteName = $"{ this.iconNamePrefix_ }On{ ( this.ImageId.IsNullOrEmpty() ? "000" : this.ImageId ) }";

    if( this.icon_.sprite.name.Contains( spriteName ) ) return;

    var sprite = this.atlas_.GetSprite( spriteName );
    this.icon_.sprite = sprite;

    // The sound plays only when the sprite actually switches to the on icon, so re-entering
    // Completed with that icon already shown is silent.
    MonoSingleton<AudioSystem>.Instance.PlaySe( this.completedSe_ ?? "" );
  }

}
