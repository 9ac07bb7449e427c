/*
 * A trap area that reacts when a player figure enters it. It switches itself off and sends
 * SignalKey, with the trap's position, to a list of figure IDs. init builds a frozen kinematic
 * rigidbody and a trigger capsule sized by TrapDistance. Subclasses pick the targets by overriding
 * getAlarmTarget_; this class uses the inspector list AlarmTargets.
 */
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using Quabetro.Dungeon.Tiled;
using Quabetro.EventInvoker;
using Quabetro.Middleware;
using Quabetro.Protocol;
using Game;
using UnityEngine;

public class SimpleAlarmTrap : BaseTrap, ISize, IFigureAreaEventHandler, IAreaEventHandler
{
    [Header("トラップの範囲[黄色]")]
    public float TrapDistance = 3;

    public string SignalKey;

    private CapsuleCollider trapCollider_;

    /// <summary>
    /// Reading truncates, so 3.7 becomes 3. The collider radius is set once in init, so writing
    /// Size later does not resize it.
    /// </summary>
    public int Size { get => (int)TrapDistance; set => TrapDistance = value; }

    public List<int> AlarmTargets = new();

    protected override void init()
    {
        // ------ Rigidbody
        var rigid = gameObject.AddComponent<Rigidbody>();
        // Kinematic with all axes frozen, so trigger contacts are reported but physics never moves
        // the trap.
        rigid.isKinematic = true;
        rigid.constraints = RigidbodyConstraints.FreezeAll;

        // ------ Collider
        trapCollider_ = gameObject.AddComponent<CapsuleCollider>();

        trapCollider_.tag = "PushBox";
        trapCollider_.gameObject.SetLayer("PushBoxOnly", true);

        trapCollider_.radius = TrapDistance;
        // A radius of 3 with the default height acts as a sphere. Its centre is raised by 3, so
        // the bottom sits at the trap's origin.
        trapCollider_.center += Vector3.up * TrapDistance;
        trapCollider_.isTrigger = true;
    }

    void IFigureAreaEventHandler.OnEnterByPlayer(IReadOnlyFigure figure)
    {
        // プレイヤが接触した

        if (figure.Data.IsPlayer)
        {
            // The collider lives on this trap's own GameObject, so the whole trap is switched off
            // and fires only once.
            trapCollider_.gameObject.SetActive(false);

            // 味方モンスターにシグナルを飛ばす
            GameMaster.FigureAll.BehaviorSignal(getAlarmTarget_().ToList(), SignalKey, transform.position.ToQuabetro());
        }
    }

    protected virtual IEnumerable<int> getAlarmTarget_()
    {
        return AlarmTargets;
    }

    private void OnDrawGizmosSelected()
    {
        // Yellow sphere showing TrapDistance, drawn only while the object is selected.
        Gizmos.color = new Color(1, 1, 0, 0.2f);
        Gizmos.DrawSphere(transform.position, TrapDistance);
    }
}
