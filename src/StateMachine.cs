/*
 * Keeps a current status of an enum type and passes it every frame to onUpdate and every physics
 * step to onFixedUpdate, which subclasses override to act per state.
 */
using System;
using UnityEngine;

public abstract class StateMachine<Status> : MonoBehaviourEx where Status : Enum
{
    protected Status prevStatus_;
    private Status status_;

    protected virtual bool executeAlways_ => false;

    protected virtual void onFixedUpdate(Status status)
    {
    }

    protected virtual void onUpdate(Status status)
    {
    }

    protected void setMode(Status newStatus)
    {
        // The old status is kept so subclasses can see which state they came from.
        prevStatus_ = status_;
        status_ = newStatus;
    }

    void Update()
    {
        onUpdate(status_);
    }

    void FixedUpdate()
    {
        onFixedUpdate(status_);
    }
}
