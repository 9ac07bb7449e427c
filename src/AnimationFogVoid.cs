using System;
using System.Collections.Generic;
using Quabetro.Dungeon.Tiled;
using UniRx;
using UnityEngine;
using VolumetricLights;

/// <summary>
/// A fog volume that disappears once explored, that is when a FogVoid volume enters its trigger: it
/// reports its collider to the sensors waiting on it, switches off the lights that shine in it and hides.
/// </summary>
public class AnimationFogVoid : MonoBehaviour
{
    [SerializeField] Collider selfCollider_;
    public List<VolumetricLight> VolumetricLights = new List<VolumetricLight>();

    readonly Subject<Collider> onFogOfWarDisappearChange_ = new Subject<Collider>();

    public bool IsExplored { get; private set; }
    public Collider SelfCollider => selfCollider_ ? selfCollider_ : selfCollider_ = GetComponent<Collider>();
    public IObservable<Collider> OnFogOfWarDisappearChange => onFogOfWarDisappearChange_;

    public void SetFogColor(Color color)
    {
        foreach (var r in GetComponentsInChildren<Renderer>(true)) r.material.color = color;
    }

    void OnTriggerEnter(Collider other)
    {
        if (!IsExplored && other.GetComponentInParent<FogVoid>()) disappear();
    }

    void disappear()
    {
        IsExplored = true;
        onFogOfWarDisappearChange_.OnNext(SelfCollider);
        foreach (var l in VolumetricLights) if (l) l.enabled = false;
        gameObject.SetActive(false);
    }
}
