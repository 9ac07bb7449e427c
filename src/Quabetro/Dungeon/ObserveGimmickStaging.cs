/*
 * Abstract base for the steps ObserveGimmick runs. InitBeforeProcess is called at Awake, and then
 * enter, main and exit are awaited in that order around the player's cancel input. The default
 * enter adds CameraMode to the game camera and locks mode changes. The default exit undoes both in
 * reverse order, and the main step does nothing.
 */
namespace Quabetro.Dungeon
{
  using Cysharp.Threading.Tasks;
  using Game;
  using Middleware;
  using System.Threading;
  using UnityEngine;
  using UnityEngine.Events;

  public abstract class ObserveGimmickStaging : MonoBehaviour
  {
    /// <summary>
    /// Read by ObserveGimmick to set the player's operation mode before the enter step.
    /// </summary>
    [Header("操作モード")]
    public Player.OperationMode OperationMode = Player.OperationMode.ObservationCamera;

    [Header("カメラの状態")]
    public CameraInfo.CameraMode CameraMode = CameraInfo.CameraMode.Observation;

    public abstract void InitBeforeProcess();

    /// <summary>
    /// 行われる前に実施する演出
    /// (例：会話とか)
    /// </summary>
    /// <param name="figure"></param>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    public virtual async UniTask AsyncEnterProcess(IReadOnlyFigure figure, ObserveGimmick observeGimmick, CancellationToken cancellationToken)
    {
      GameMaster.Camera.AddMode(CameraMode);
      GameMaster.Camera.ModeChangeLock();
      await UniTask.CompletedTask;
    }

    /// <summary>
    /// 行われる途中に実施する演出
    /// (例：光の演出が動いている最中とか)
    /// </summary>
    /// <param name="figure"></param>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    public virtual async UniTask AsyncMainProcess(IReadOnlyFigure figure, ObserveGimmick observeGimmick, CancellationToken cancellationToken)
    {
      await UniTask.CompletedTask;
    }

    /// <summary>
    /// 行われた終わったときに実施する演出
    /// (例：光指定場所を戻る処理)
    /// </summary>
    /// <param name="figure"></param>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    public virtual async UniTask AsyncExitProcess(IReadOnlyFigure figure, ObserveGimmick observeGimmick, CancellationToken cancellationToken)
    {
      // Unlocks before removing the mode, mirroring the enter step's add-then-lock order.
      GameMaster.Camera.ModeChangeUnlock();
      GameMaster.Camera.RemoveMode(CameraMode);
      await UniTask.CompletedTask;
    }
  }
}
