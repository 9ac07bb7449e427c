/// <summary>
/// Animation request: animation name, target layer and transition duration in seconds.
/// </summary>
public struct PlayAnimationData
{
    public string AnimationName;
    public string LayerName;
    public float TransitionSeconds;
}
