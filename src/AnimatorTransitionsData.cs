/*
 * Answers whether an Animator has played through to the end of a chain of states read from a
 * TransitionDataAsset. Init must run first to store the Animator. IsFinish then finds the layer by
 * LayerName, which comes from the first entry, follows the chain from the given state to its last
 * link, and checks the layer's current state against that link.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AnimatorTransitionsData : StateMachineBehaviour
{
    private const string assetPath_ = "Assets/Toybox/AnimationTransitionData";

    private List<TransitionData> transitionDatas_;
    private Animator animator_;

    public TransitionDataAsset TransitionDataAsset = null;

    public List<TransitionData> TransitionDatas => TransitionDataAsset.TransitionDatas;

    public string LayerName
    {
        get
        {
            var firstData = TransitionDataAsset.TransitionDatas.FirstOrDefault();
            if (firstData == null)
            {
                return string.Empty;
            }
            return firstData.LayerName;
        }
    }

    public void Init(Animator animator)
    {
        animator_ = animator;
    }

    /// <summary>
    /// 遷移の最後のステートまで再生し終わったか
    /// </summary>
    public bool IsFinish(string playStateName)
    {
        var stateInfo = animator_.GetCurrentAnimatorStateInfo(animator_.GetLayerIndex(LayerName));
        if (string.IsNullOrEmpty(playStateName))
        {
            return true;
        }

        var lastData = getLastTransitionData(playStateName);
        // Example: for a chain A→B→C where C's next hash is 0, IsFinish("A") is true only while
        // the current fullPathHash equals C's hash and IsFinished reports true. An unknown start
        // name skips the hash match.
        if (lastData == null || stateInfo.fullPathHash == lastData.AnimationStateNameHash)
        {
            return stateInfo.IsFinished();
        }
        return false;
    }

    private TransitionData getLastTransitionData(string playStateName)
    {
        foreach (var data in TransitionDatas)
        {
            if (data.AnimationStateName == playStateName)
            {
                if (data.NextAnimationStateNameHash == 0)
                {
                    return data;
                }
                return getLastTransitionData(data.NextAnimationStateName);
            }
        }
        return null;
    }
}
