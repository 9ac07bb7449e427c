using Quabetro.Middleware;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Every UpdateDelay seconds measures how far the target is and raises events: InSideEvent on each
/// check within Range, InSideOnceEvent when the target comes in, OutSideOnceEvent when it leaves (the
/// first check raises the once-event of the side it finds). Without KeepAlive the component removes
/// itself after the target first comes in.
/// </summary>
public class SimpleRangeEvent : MonoBehaviour
{
    public bool KeepAlive;
    /// <summary>
    /// With no bound target, the player figure is used.
    /// </summary>
    public bool UsePlayerAsTarget;
    public float Range;
    public float UpdateDelay;

    public UnityEvent InSideEvent = new UnityEvent();
    public UnityEvent InSideOnceEvent = new UnityEvent();
    public UnityEvent OutSideOnceEvent = new UnityEvent();

    /// <summary>
    /// Squared distance to the target at the last check.
    /// </summary>
    public float Distance { get; private set; } = float.MaxValue;

    private Transform target_;
    private float wait_;
    private bool? isInside_;

    public void BindTarget(Transform target) => target_ = target;

    private void Update()
    {
        wait_ -= Time.deltaTime;
        if (wait_ > 0f) return;
        wait_ = UpdateDelay;

        if (target_ == null && UsePlayerAsTarget) target_ = findPlayer();
        if (target_ == null) return;

        Distance = (target_.position - transform.position).sqrMagnitude;
        if (Distance <= Range * Range)
        {
            if (isInside_ != true)
            {
                isInside_ = true;
                InSideOnceEvent.Invoke();
                if (!KeepAlive)
                {
                    Destroy(this);
                    return;
                }
            }
            InSideEvent.Invoke();
        }
        else if (isInside_ != false)
        {
            isInside_ = false;
            OutSideOnceEvent.Invoke();
        }
    }

    private static Transform findPlayer()
    {
        // The player figure is there once the game has started (a map's objects wake before it is made).
        var player = GameMaster.Instance == null || !GameMaster.Instance.GameStarted ? null : GameMaster.Player.Figure;
        if (player == null) return null;
        return GameManager.GameBoard.TryGetFigure(player.Id, out var figure) ? figure.Transform : null;
    }
}
