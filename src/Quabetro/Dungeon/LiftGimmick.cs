/*
 * Moves a rigidbody platform back and forth between its starting position and endPoint_. A run is
 * triggered either by a player entering its area or by an owner's event. Each run presses the
 * switch, waits 1.5 s, lerps the body along the path every frame, then reverses direction and
 * raises the switch again. While it travels, moving_ blocks new runs, the platform plane is
 * untagged and a NavmeshAdd is enabled, and the A* graphs are updated over the plane. On arrival
 * the tag is restored, the graphs are updated again and the NavmeshAdd is disabled.
 */
namespace Quabetro.Dungeon
{
  using Cysharp.Threading.Tasks;
  using DG.Tweening;
  using Quabetro.EventInvoker;
  using NaughtyAttributes;
  using Pathfinding;
  using System;
  using UnityEngine;
  using UnityEngine.Events;

  public class LiftGimmick : MonoBehaviourEx, IFigureAreaEventHandler,
      IAreaEventHandler, IWorker, IEventInvokable
  {
    private enum LiftState
    {
      GoStart,
      GoEnd
    }

    [SerializeField]
    [HeaderAttribute("スイッチ")]
    Transform switchObj_;

    public float SpeedPerSecond = 0.5f;

    /// <summary>
    /// Captured in Awake from the placed position, so where the lift sits in the scene is one end
    /// of its path.
    /// </summary>
    private Vector3 startPoint_;

    public Vector3 endPoint_;

    private Rigidbody rigidbody_;

    const float pushDownY_ = 0.05f;

    [SerializeField]
    [HeaderAttribute("Navmesh関連")]
    private Collider planeCol_;
    [SerializeField]
    private NavmeshAdd navmeshAdd_;

    private NNConstraint nnConstraint_;

    private bool moving_ = false;

    /// <summary>
    /// GoEnd means the next run goes from startPoint_ to endPoint_. It starts this way because the
    /// body begins at startPoint_.
    /// </summary>
    LiftState liftState_ = LiftState.GoEnd;

    public Vector3 Velocity => rigidbody_.GetPointVelocity(Vector3.zero);

    [SerializeField]
    [HeaderAttribute("地面についた時のエフェクト")]
    private ParticleSystem onGroundEffect_;
    [SerializeField]
    [HeaderAttribute("ボタンを押したとき時のエフェクト")]
    private ParticleSystem pushButtonEffect_;
    [SerializeField]
    [HeaderAttribute("動いた際の煙")]
    private ParticleSystem moveEffect_;

    [SerializeField]
    [HeaderAttribute("起動時の処理")]
    private UnityEvent startEvent_;
    [SerializeField]
    [HeaderAttribute("終了時の処理")]
    private UnityEvent endEvent_;

    public IEventInvokable.SerialInfo Serial { get; set; }

    private void Awake()
    {
      rigidbody_ = GetComponent<Rigidbody>();
      startPoint_ = transform_.position;
      // Graph updates made by this lift are limited to the NPC and player graphs.
      nnConstraint_ = new NNConstraint
      {
        graphMask = NavmeshUtility.NpcGraph() | NavmeshUtility.PlayerGraph()
      };
    }

    void IFigureAreaEventHandler.OnEnterByPlayer(IReadOnlyFigure figure)
    {
      // liftStart sets moving_ before onAct reaches its first await. A second entry in the same
      // frame therefore already sees it as true.
      if (moving_ == false) onAct();
    }

    private async UniTaskVoid SwitchUpdate(bool reverse = false)
    {
      float timeCount = 0;
      Vector3 startPoint = switchObj_.localPosition;
      // With reverse false the switch sinks 0.05 in local Y. With reverse true it rises by the
      // same amount.
      Vector3 endPoint = startPoint + pushDownY_ * Vector3.up * (reverse ? 1 : -1);

      //ボタンを押したときのエフェクト再生
      if (!reverse) pushButtonEffect_.Play(true);

      const float switchMoveTime = 0.1f;
      // Takes about 0.1 s. Vector3.Lerp clamps its fraction to 1, so the last frame lands exactly
      // on endPoint.
      while (timeCount < switchMoveTime)
      {
        timeCount += Time.deltaTime;
        switchObj_.localPosition = Vector3.Lerp(startPoint, endPoint, timeCount / switchMoveTime);
        await UniTask.Yield();
      }
      //スイッチの効果音再生
      AudioSystem.Instance.PlaySe("312_ElevatorSwitch");
    }

    protected async UniTask onAct()
    {
      SwitchUpdate().Forget();
      liftStart();
      await UniTask.Delay(TimeSpan.FromSeconds(1.5));
      //リフトの移動処理
      float timeCount = 0;
      Vector3 dis = endPoint_ - startPoint_;
      float moveTime = dis.magnitude / SpeedPerSecond;

      // The hash code names the loop channel, and the same key is used to stop it on arrival.
      AudioSystem.Instance.PlaySeLoop($"{this.GetHashCode()}", "313_ElevatorRise");
      moveEffect_.Play();

      while (timeCount <= moveTime)
      {
        // timeCount grows by SpeedPerSecond each second, while moveTime is distance divided by
        // SpeedPerSecond. For example, a 3-unit span at 0.5 gives a moveTime of 6, which is
        // reached after about 12 s.
        timeCount += SpeedPerSecond * Time.deltaTime;
        if (liftState_ == LiftState.GoEnd)
        {
          rigidbody_.MovePosition(Vector3.Lerp(startPoint_, endPoint_, timeCount / moveTime));
        }
        else
        {
          rigidbody_.MovePosition(Vector3.Lerp(endPoint_, startPoint_, timeCount / moveTime));
        }
        await UniTask.Yield();
      }

      //リフトが下端にいるときと上端にいるときにエフェクトの数が違うから
      //それぞれのときで処理を分ける
      if (dis.y < 0 && liftState_ == LiftState.GoEnd)//リフトの下降
      {
        onGroundEffect_.Play(true);
      }
      else if (-dis.y < 0 && liftState_ == LiftState.GoStart)//リフトの上昇
      {
        onGroundEffect_.Play(true);
      }

      //状態変更
      //リフトも行ったり来たり
      if (liftState_ == LiftState.GoStart)
      {
        liftState_ = LiftState.GoEnd;//リフトの下降
      }
      else
      {
        liftState_ = LiftState.GoStart;//リフトの上昇
      }
      AudioSystem.Instance.StopChannel($"{this.GetHashCode()}");
      AudioSystem.Instance.PlaySe("314_ElevatorStop");
      SwitchUpdate(true).Forget();
      liftEnd();
    }

    private void liftStart()
    {
      moving_ = true;
      setTemplateNavmeshActive(true);
      // While the lift moves, the plane drops its MapGround tag and the NavmeshAdd is turned on
      // before the graph update.
      planeCol_.gameObject.tag = "Untagged";
      updateNavmesh();
      startEvent_?.Invoke();
    }
    private void liftEnd()
    {
      // This reverses liftStart: the tag is restored and the graphs are rebuilt before the
      // NavmeshAdd is switched off.
      moving_ = false;
      planeCol_.gameObject.tag = "MapGround";
      updateNavmesh();
      setTemplateNavmeshActive(false);
      endEvent_?.Invoke();
    }

    private void setTemplateNavmeshActive(bool enable) => navmeshAdd_.enabled = enable;

    private void updateNavmesh()
    {
      // Updates only the parts of the active graphs inside the plane's bounds, re-checking physics
      // there.
      var guo = new GraphUpdateObject(planeCol_.bounds);
      guo.updatePhysics = true;
      guo.nnConstraint = nnConstraint_;
      AstarPath.active.UpdateGraphs(guo);
    }

    public void InvokeEvent(string eventName, IReadOnlyFigure figure, object by = null)
    {
      // by is read as the sender's GameObject, and its position decides whether the call is acted
      // on. eventName is never looked at.
      var gameObject = by as GameObject;
      if (canMove(gameObject.transform.position)) return;
      // Like the trigger entry, a call during travel is ignored.
      if (moving_ == false) onAct();
    }

    /// <summary>
    /// Returns true when callPoint is nearer the end where the lift currently rests: the start
    /// while GoEnd, the end while GoStart. InvokeEvent then drops the call, so only a sender nearer
    /// the far end moves the lift. Equal distances return false and let it move.
    /// </summary>
    private bool canMove(Vector3 callPoint)
    {
      var calcDistanceStart = Vector3.Distance(callPoint, startPoint_);
      var calcDistanceEnd = Vector3.Distance(callPoint, endPoint_);
      if (liftState_ == LiftState.GoEnd)
      {
        return calcDistanceEnd > calcDistanceStart;
      }
      else
      {
        return calcDistanceEnd < calcDistanceStart;
      }
    }

    public void Disable()
    {
    }

    public void Enable()
    {
    }
  }
}
