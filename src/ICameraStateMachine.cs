/*
 * Generic camera state machine: Init binds a PlayerCamera, StateChange sets the current state and
 * optionally a queued next one, and UpdateState and PostUpdate advance it.
 */
using Cinemachine;
using UnityEngine;

public interface ICameraStateMachine<T> 
{
    [SerializeField]
    T CameraState { get; }

    [SerializeField]
    T CameraNextState { get; }

    bool isInited_ { get; }

    void Init(PlayerCamera playerCamera);
    void StateChange(T newState);

    void StateChange(T newState, T nextState);

    void UpdateState();

    void PostUpdate();

    bool CoreCameraAction();
}
