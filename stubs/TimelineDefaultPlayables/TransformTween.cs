// Stand-in for the Timeline "Default Playables" sample's TransformTweenClip and TransformTweenTrack.
using System;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

/// <summary>A clip that moves the track's Transform from startLocation to endLocation (position and rotation) over the clip.</summary>
[Serializable]
public class TransformTweenClip : PlayableAsset
{
    public enum TweenType { Linear, Deceleration, Harmonic, Custom }

    public ExposedReference<Transform> startLocation;
    public ExposedReference<Transform> endLocation;
    public bool tweenPosition = true;
    public bool tweenRotation = true;
    public TweenType tweenType;
    public AnimationCurve customCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);

    public override Playable CreatePlayable(PlayableGraph graph, GameObject owner) => graph.Add(this);
}

/// <summary>The track holding TransformTweenClips; it binds a Transform.</summary>
[Serializable]
public class TransformTweenTrack : TrackAsset { }
