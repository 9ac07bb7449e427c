/*
 * Draws a value as a horizontal fill bar, with a second effect bar that trails behind to show how
 * much changed. SetMax puts the gauge in Idle, and SetCurrent updates CurrentValue. Each onUpdate
 * recomputes the fill of the current bar. In Idle, processIdle compares the two bars' fills: a
 * small gap snaps the effect bar over, while a larger one makes it opaque and starts
 * processShowDiff. That task waits, fades the effect bar out, snaps it to the current fill and
 * returns to Idle.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using Unity.Mathematics;

/// <summary>
/// 横に伸びるゲージ
/// </summary>
public class HorizontalGauge : StateMachine<HorizontalGauge.Status>
{
  /// <summary>
  /// 状態
  /// </summary>
  public enum Status
  {
    /// <summary> なし </summary>
    None,
    /// <summary> 静止 </summary>
    Idle,
    /// <summary> 演出開始 </summary>
    ShowDiffStart,
    /// <summary> 演出中 </summary>
    ShowDiff,
  }

  public float MaxValue { get; private set; }
  public float CurrentValue { get; private set; }
  public bool IsMaxValue => this.CurrentValue >= this.MaxValue;
  public Color Color => this.current_.color;

  [Header("現在値")]
  [SerializeField]
  private Image current_;
  [Header("減ったときの演出")]
  [SerializeField]
  private Image effect_;
  [Header("変化量がこの値より少ない場合は、エフェクト表示なし")]
  [SerializeField, Range( 0f, 1f )]
  private float threshold_;
  [Header("白いゲージを表示するミリ秒数")]
  [SerializeField]
  private int showDiffMilliseconds_ = 0;

  /// <summary>
  /// 最大値を設定
  /// </summary>
  public void SetMax( float value )
  {
    this.MaxValue = value;

    this.setMode( Status.Idle );
  }

  /// <summary>
  /// 現在値を設定
  /// </summary>
  public void SetCurrent( float value )
  {
    this.CurrentValue = value;
  }

  public void SetColor( Color32 color )
  {
    if( this.current_.color == (Color)color ) return;

    this.current_.color = color;
  }

  /// <summary>
  /// ゲージの幅を更新
  /// </summary>
  public void Redraw()
  {
    this.calcGaugeWidth();

    // Redraw makes both bars equal, so the next Idle check sees no difference and starts no
    // effect.
    this.effect_.fillAmount = this.current_.fillAmount;
  }

  /// <summary>
  /// 幅を更新
  /// </summary>
  private void calcGaugeWidth()
  {
    // A CurrentValue of 0 gives a fill of 0 whatever MaxValue is, so a zero max does not produce
    // 0/0 here; for example, 30 of 120 gives 0.25.
    float fillAmount = this.CurrentValue == 0f ? 0f : this.CurrentValue / this.MaxValue;
    this.current_.fillAmount = fillAmount;
  }

  protected override void onUpdate( Status status )
  {
    this.calcGaugeWidth();

    switch( status )
    {
      case Status.None:
      {
      }
      break;
      case Status.Idle:
      {
        this.processIdle();
      }
      break;
      case Status.ShowDiffStart:
      {
        this.processShowDiff().Forget();
      }
      break;
      case Status.ShowDiff:
      {
      }
      break;
      default:
      break;
    }
  }

#region "アニメーション"
  /// <summary>
  /// 演出
  /// </summary>
  private async UniTaskVoid processShowDiff()
  {
    // Switching to ShowDiff first keeps the next onUpdate from starting a second copy of this
    // task.
    this.setMode( Status.ShowDiff );

    if ( this.showDiffMilliseconds_ > 0 )
    {
      await UniTask.Delay( this.showDiffMilliseconds_, cancellationToken: this.GetCancellationTokenOnDestroy() );
    }

    // 演出中
    while ( this.effect_.color.a > 0f )
    {
      var color     = this.effect_.color;
      // Fading by 0.02 per frame takes 50 frames to go from the alpha of 1 that processIdle sets.
      color.a   -= 0.02f;
      this.effect_.color = color;

      await UniTask.Yield( this.GetCancellationTokenOnDestroy() );
    }

    this.effect_.fillAmount = this.current_.fillAmount;

    this.setMode( Status.Idle );
  }

  /// <summary>
  /// 静止中に変化を検出する
  /// </summary>
  private void processIdle()
  {
    // With a threshold of 0.1, fills of 0.5 and 0.55 differ by 0.05 and just snap; fills of 0.5
    // and 0.8 differ by 0.3 and start the fade.
    var diff = Unity.Mathematics.math.abs( this.current_.fillAmount - this.effect_.fillAmount );

    if ( diff == 0f )
    {
      // 変化なし
    }
    else if ( diff > 0 && diff <= this.threshold_ )
    {
      // 変化はあるけど、閾値以下
      this.Redraw();
    }
    else
    {
      // 変化がある
      var color = this.effect_.color;
      color.a = 1f;
      this.effect_.color = color;

      this.setMode( Status.ShowDiffStart );
    }
  }
#endregion
}
