/*
 * One serializable link in an animator state chain: a state's name and hash on a layer, plus the
 * next state's name and hash, where a next hash of 0 ends the chain.
 */
using System;

[Serializable]
public class TransitionData
{
    public string LayerName;
    public string AnimationStateName;
    public int AnimationStateNameHash;
    public string NextAnimationStateName;
    public int NextAnimationStateNameHash;

    public TransitionData(string layerName, string animationStateName, int nameHash, string nextAnimationStateName, int nextNameHash)
    {
        LayerName = layerName;
        AnimationStateName = animationStateName;
        AnimationStateNameHash = nameHash;
        NextAnimationStateName = nextAnimationStateName;
        NextAnimationStateNameHash = nextNameHash;
    }
}
