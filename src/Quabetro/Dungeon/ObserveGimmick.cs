/*
 * Runs an observation sequence when a figure interacts. The player's operation mode changes, the
 * figure may be snapped into place, and an ObserveGimmickStaging component runs its enter and main
 * steps. The code then waits for the player's cancel input before the exit step and a return to
 * battle operation. MoveCamera spawns and places a camera and can turn the figure toward it. In
 * Awake, prefab mode wires window-bearing child gimmicks to a shared ViewPortInfo, and with
 * ActivateByTrigger set, onAct does nothing.
 */
namespace Quabetro.Dungeon
{
  using Cysharp.Threading.Tasks;
  using DG.Tweening;
  using Quabetro.CameraSystem;
  using Middleware;
  using NaughtyAttributes;
  using System.Threading;
  using UniRx;
  using UnityEngine;

  /// <summary>
  /// 観察系ギミック
  /// 観察対象を指定コードや関数の呼び出しタイミングによって処理（カメラを切り替える処理とか）
  /// </summary>
  public class ObserveGimmick : BaseGimmick
  {
    public enum Direction
    {
      Front, //前後が反対になっているから注意ね
      Back,
    }

    [System.Serializable]
    public class ObjectParam
    {
      public Direction FaceDirection;

      [Header("演出が始まるときキャラを強制的にインタラクションの位置に移動するかどうか")]
      public bool ForcePlayerSnapToPosition = false;

      [Header("移動先を見るかどうか")]
      public bool AutoFaceToCameraPosition = true;

      [Header("LocalRootParentがNullの場合、カメラを生成するとき自分の親の下に生成するかどうか")]
      public bool UseParentAsLocalRootParent = true;

      [Header("コリジョーンのトリガーの判定を使うかどうか（Trueになるとインタラクションので行う処理ができなくなる）")]
      public bool ActivateByTrigger = false;

      [Header("プレハブで手動設定するとき使う")]
      public bool AutoSetupInPulePrefabMode = true;

      [Header("手動で自動初期化を行われるとき使う")]
      public GameObject ViewPortInfo = null;//自分を指定してもよい

      [Header("インタラクションした後カメラを指定の場所に移動する前、暫く待機する時間（milliseconds）")]
      public int BeforeCameraMoveWaitTime = 0;
    }

    [System.Serializable]
    public class OnObserveParam
    {
      [Header("ローカル生成するとき、カメラが生成した後置きたい場所")]
      public Transform LocalRootParent;

      [Label("カメラの演出コンポーネント")]
      [SerializeField, AllowNesting, Required]
      public ObserveGimmickStaging ObserveGimmickStaging;

      [HideInInspector]
      public IMoveCameraToPoint MoveCameraToPoint;

      [SerializeField]
      public ICameraEventPointAction ActionPoint;
    }

    [Label("オブジェクト設定")]
    [SerializeField]
    public ObjectParam ObjectParamSetting;

    [Label("観察処理の設定")]
    [SerializeField]
    public OnObserveParam OnObserveParamSetting;

    private IReadOnlyFigure currentInerationFigure_ = null;
    private CancellationTokenSource triggerCancellationToken_ = null;

    //--------------------------------------------
    // Monobehaviour method
    //--------------------------------------------
    protected override void initByAwake()
    {
      OnObserveParamSetting.ObserveGimmickStaging?.InitBeforeProcess();

      //Prefab専用の設定を適応するとき　
      if (ObjectParamSetting.AutoSetupInPulePrefabMode)
        autoSetupInPurePrefabMode();
    }

    protected override void initByStart()
    {
      base.initByStart();
      // Interaction is switched off at Start, and onAct also returns early when this setting is
      // on.
      if (ObjectParamSetting.ActivateByTrigger)
        interactionEntity_.DisableInteraction();
    }

    //--------------------------------------------
    // IEnterable method
    //--------------------------------------------
    protected async override UniTask onAct(IReadOnlyFigure figure)
    {
      // Without a staging component nothing runs, since every step goes through it.
      var startEmptySign = OnObserveParamSetting.ObserveGimmickStaging.IsNull();
      if (startEmptySign || ObjectParamSetting.ActivateByTrigger)
      {
        await UniTask.CompletedTask;
        return;
      }
      // Enter, wait and exit share the destroy token, so destroying the gimmick cancels whichever
      // step is pending.
      await actEnter(figure, this.GetCancellationTokenOnDestroy());
      await waitInputCancel;
      await actExit(figure, this.GetCancellationTokenOnDestroy());
    }

    /// <summary>
    /// This is a property, so each read builds a new wait that polls the cancel button every
    /// Update.
    /// </summary>
    private UniTask waitInputCancel
        => UniTask.WaitUntil(
            () => GameMaster.Player.Cancel.Pushed,
            PlayerLoopTiming.Update,
            this.GetCancellationTokenOnDestroy());

    private async UniTask actEnter(IReadOnlyFigure figure, CancellationToken cancellationToken)
    {
      // The mode is switched before the figure is snapped and before the staging's enter step
      // runs.
      GameMaster.Player.ChangeOperationMode(OnObserveParamSetting.ObserveGimmickStaging.OperationMode);
      snapFigureToPosition(figure);
      await OnObserveParamSetting.ObserveGimmickStaging
        .AsyncEnterProcess(figure, this, cancellationToken);

      await OnObserveParamSetting.ObserveGimmickStaging
        .AsyncMainProcess(figure, this, cancellationToken);
    }

    private async UniTask actExit(IReadOnlyFigure figure, CancellationToken cancellationToken)
    {
      await OnObserveParamSetting.ObserveGimmickStaging
        .AsyncExitProcess(figure, this, cancellationToken);
      // Always switches to battle operation after the staging's exit step.
      GameMaster.Player.ChangeOperationModeByBattle();
    }

    /// <summary>
    /// プレイを強制的に位置を変更する
    /// </summary>
    /// <param name="figure"></param>
    private void snapFigureToPosition(IReadOnlyFigure figure)
    {
      // Does nothing unless ForcePlayerSnapToPosition is set. Rotation is copied only when
      // AutoFaceToCameraPosition is off, because otherwise MoveCamera turns the figure toward the
      // camera.
      if (figure.Equals(null) || !ObjectParamSetting.ForcePlayerSnapToPosition) return;
      figure.Transform.position = transform.position;

      if (!ObjectParamSetting.AutoFaceToCameraPosition)
      {
        figure.Transform.rotation = transform.rotation;
      }
    }

    public async UniTask<ICameraEventPointAction> MoveCamera(
      Vector3 cameraStopPosition,
      Transform figure,
      bool isLocalPosition = false,
      CancellationToken cancellationToken = default(CancellationToken))
    {
      //インタラクションしたとき、カメラが流れ着く前に少し止める時間を追加する
      if (ObjectParamSetting.BeforeCameraMoveWaitTime > 0)
        await UniTask.Delay(ObjectParamSetting.BeforeCameraMoveWaitTime, false, PlayerLoopTiming.Update, cancellationToken);

      //カメラを生成する
      var camera =
          await Toybox.Instance.CreateCamera(OnObserveParamSetting.MoveCameraToPoint.CameraSetting, cancellationToken);
      // A failed camera creation is logged, and the method returns null instead of an action
      // point.
      if (camera == null)
      {
        Debug.LogError($"{OnObserveParamSetting.MoveCameraToPoint.CameraSetting} のカメラ設定が見つかりませんでした！");
        return null;
      }
      var actionPoint = null as ICameraEventPointAction;
      // actionPoint stays null when the camera has no such component.
      camera.TryGetComponent(out actionPoint);
      if (isLocalPosition)
      {
        var parent = OnObserveParamSetting.LocalRootParent;
        // LocalRootParent wins when set. Otherwise this object's parent is used if
        // UseParentAsLocalRootParent allows it. If neither applies, the camera ends up with no
        // parent, and cameraStopPosition acts as world coordinates.
        if (ObjectParamSetting.UseParentAsLocalRootParent && parent == null)
          parent = transform.parent;
        camera.transform.SetParent(parent);
        camera.transform.localRotation = Quaternion.identity;
        camera.transform.localPosition = cameraStopPosition;
      }
      else
      {
        camera.transform.SetPosition(cameraStopPosition);
      }

      // カメラの視野を変更する
      if (OnObserveParamSetting.MoveCameraToPoint.ViewRange != -Vector2.one &&
          camera.TryGetComponent(out CameraEventPointInfo cameraEventPointInfo))
      {
        // Reached only when ViewRange differs from -Vector2.one, the value treated as unset, and
        // the camera carries CameraEventPointInfo.
        cameraEventPointInfo.VisibleFloor = OnObserveParamSetting.MoveCameraToPoint.ViewRange;
        cameraEventPointInfo.UseChangeVisibleFloor = true;
      }

      // 指定のタイミングで後にキャラの向きを変更
      await UniTask.Yield(PlayerLoopTiming.LastPostLateUpdate, cancellationToken);
      // The figure turns only after the rest of this frame's updates have run. DOLookAt then
      // rotates it about Y alone over 0.5 s.
      if (ObjectParamSetting.AutoFaceToCameraPosition)
      {
        figure.DOLookAt(camera.transform.position, 0.5f, AxisConstraint.Y);
      }
      return actionPoint;
    }

    private void autoSetupInPurePrefabMode()
    {
      // With no ViewPortInfo object assigned, this gimmick's own object is used.
      if (ObjectParamSetting.ViewPortInfo.IsNull())
      {
        ObjectParamSetting.ViewPortInfo = this.gameObject;
      }

      // Unless that object has a ViewPortInfo component, nothing is wired and IsInit is left
      // untouched.
      if (!ObjectParamSetting.ViewPortInfo.TryGetComponent(out ViewPortInfo viewPortInfo))
        return;

      // GetComponentsInChildren includes this gimmick itself, so it is wired too when it has the
      // window component.
      var infos = ObjectParamSetting.ViewPortInfo.GetComponentsInChildren<ObserveGimmick>();
      foreach (var i in infos)
      {
        // Only children that carry the window component are set up.
        if (i.TryGetComponent(out ObserveGimmickWithWindow window))
        {
          i.OnObserveParamSetting.MoveCameraToPoint = viewPortInfo;
          // Overwrites any LocalRootParent already set on that child.
          if (i.ObjectParamSetting.UseParentAsLocalRootParent)
            i.OnObserveParamSetting.LocalRootParent = ObjectParamSetting.ViewPortInfo.transform.parent;
        }
      }
      viewPortInfo.IsInit = true;
    }
  }
}
