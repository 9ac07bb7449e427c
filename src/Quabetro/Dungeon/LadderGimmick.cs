/*
 * Moves a figure along a ladder when the gimmick acts on it. The figure is snapped to the
 * gimmick's pose and plays the start animation state. It is then translated up or down each frame
 * while the move state plays, and finally plays the end state. LiftingSpeed sets both the
 * animation speed and the climb speed. AnimeResume is called once the end state finishes.
 */
namespace Quabetro.Dungeon
{
  using Cysharp.Threading.Tasks;
  using NaughtyAttributes;
  using System;
  using UnityEngine;

  /// <summary>
  /// 梯子のギミック
  /// </summary>
  public class LadderGimmick : BaseGimmick
  {
    [System.Serializable]
    public class LadderAnimationData
    {
      public string startStateName;
      public string moveStateName;
      public string endStateName;
    }

    public enum MoveType
    {
      Up,
      Down,
    }

    //--------------------------------------------
    // Properties
    //--------------------------------------------

    [Label("昇降速度")]
    [SerializeField]
    public float LiftingSpeed = 3f;
    [Label("移動方法")]
    public MoveType MovingMethod;
    [Label("梯子のパラメータ")]
    public LadderAnimationData AnimationData;

    [Label("降りる位置")]
    public Transform EndPosition;

    protected override string statusExtraKey_ => "Ladder";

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
      // Snapping position and rotation first matters. figureMove measures its distance from this
      // pose, and Translate moves in the figure's own axes, so the figure's local up becomes the
      // gimmick's up.
      Vector3 standPosition = transform.position;
      figure.Transform.position = standPosition;
      figure.Transform.rotation = transform.rotation;

      figure.CharaAnime.Ex.SetAnimeSpeed(LiftingSpeed);

      await figure.CharaAnime.Ex.PlayEmotionAsync(AnimationData.startStateName);
      await figureMove(figure, AnimationData.moveStateName);
      await figure.CharaAnime.Ex.PlayEmotionAsync(AnimationData.endStateName);

      figure.CharaAnime.Ex.AnimeResume();
    }

    //--------------------------------------------
    // Method
    //--------------------------------------------
    private async UniTask figureMove(IReadOnlyFigure figure, string moveStateName)
    {
      // Only MovingMethod picks the direction. EndPosition decides how far to go, not which way.
      var moveDirection = (this.MovingMethod == MoveType.Up) ? Vector3.up : -Vector3.up;
      var moveSpeed = (moveDirection * LiftingSpeed);
      var startPos = figure.Transform.position;
      // Straight-line distance to EndPosition. For example, 4 units at LiftingSpeed 3 ends after
      // about 1.33 s of frames.
      var moveDistance = Vector3.Distance(figure.Transform.position, EndPosition.position);

      figure.CharaAnime.Ex.PlayEmotion(moveStateName);

      var isMove = true;
      while (isMove)
      {
        // Uses the gimmick's destroy token, so destroying the gimmick cancels the climb.
        await UniTask.Yield(this.GetCancellationTokenOnDestroy());

        figure.Transform.Translate(moveSpeed * Time.deltaTime);
        var progress = Vector3.Distance(startPos, figure.Transform.position) / moveDistance;
        // The loop keeps running until the distance travelled exceeds moveDistance, so the figure
        // can pass it by up to one frame's step.
        isMove = progress <= 1f ? true : false;
      }
    }
  }
}
