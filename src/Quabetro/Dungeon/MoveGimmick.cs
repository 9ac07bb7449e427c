/*
 * Sends a figure to point_. It plays a movement animation instantly, turns the figure toward the
 * target, and awaits TargetMoving with the start and end fractions set in the inspector.
 * Afterwards it plays the follow-up animation.
 */
namespace Quabetro.Dungeon
{
  using Cysharp.Threading.Tasks;
  using NaughtyAttributes;
  using UnityEngine;

  /// <summary>
  /// 特定の地点に移動させるギミック
  /// </summary>
  public class MoveGimmick : BaseGimmick
  {
    [SerializeField]
    [Label("移動中のアニメーション名")]
    private string moveAnimationName_ = "Jumphigh";
    [SerializeField]
    [Label("移動先")]
    private Transform point_ = null;
    /// <summary>
    /// Passed together with moveEndPercent_ to TargetMoving. The inspector limits both to the range
    /// 0 to 1.
    /// </summary>
    [SerializeField]
    [Range(0, 1)]
    [Label("移動開始時間（%）")]
    private float moveStartPercent_ = 0.362f;
    [SerializeField]
    [Range(0, 1)]
    [Label("移動終了時間（%）")]
    private float moveEndPercent_ = 0.610f;
    [SerializeField]
    [Label("遷移先のアニメーション名")]
    private string nextAnimationName_ = "Idle";

    //--------------------------------------------
    // Monobehaviour method
    //--------------------------------------------
    protected override void initByAwake()
    {
    }

    //--------------------------------------------
    // IEnterable method
    //--------------------------------------------
    protected async override UniTask onAct(IReadOnlyFigure figure)
    {
      // Played at once (no cross-fade), so that it is the state TargetMoving matches on.
      figure.CharaAnime.Play(moveAnimationName_, transitionDuration: 0f);
      // Turns the figure to face point_ before the move begins.
      figure.Transform.LookAt(point_);

      await figure.CharaAnime.Ex.TargetMoving(
        figure.Transform,
        point_.position,
        moveStartPercent_,
        moveEndPercent_);

      // Played with the default transition, unlike the instant start above.
      figure.CharaAnime.Play(nextAnimationName_);
    }
  }
}
