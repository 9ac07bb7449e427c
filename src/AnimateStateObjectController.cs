/*
 * Fires receiver actions at set frames of an Animator state. Entering the state sizes it in frames
 * and clears a fired flag per entry. Each update converts normalized time to a frame and sends
 * each entry's key once per visit to the receiver given by SetControlReceiver.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NaughtyAttributes;
using UnityEngine;

public class AnimateStateObjectController : StateMachineBehaviour
{
    [Label("操作リスト")]
    [SerializeField, ReorderableList]
    private List<ControlData> controlDataList_;
    [Serializable]
    private struct ControlData
    {
        [Label("Frame"), AllowNesting] public  float  Frame;        // 発動するフレーム
        [Label("操作のKey"), AllowNesting]  public  string ControlEventKey; // 受信側の操作のKey
    }

    private Dictionary<ControlData, bool>            frameControlTriggered_;
    private AnimateStateObjectControlReceiver        controlReceiver_;                 // 制御対象
    private int                                      totalFrame_;                      // アニメーションどのトータルフレーム
    public void SetControlReceiver(AnimateStateObjectControlReceiver receiver) => controlReceiver_ = receiver;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Uses the first clip on this layer; with no clip the index throws. Example: 2 s at 30 fps
        // is 60 frames, and normalizedTime 0.25 gives frame 15.
        var clipFps = animator.GetCurrentAnimatorClipInfo(layerIndex)[0].clip.frameRate;
        totalFrame_ = (int)(stateInfo.length * clipFps);
        // Struct keys compare by Frame and ControlEventKey, so two identical entries make
        // ToDictionary throw.
        frameControlTriggered_ = controlDataList_.ToDictionary(x => x, _ => false);
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        var frame = (int)(stateInfo.normalizedTime * totalFrame_);

        foreach (var controlData in controlDataList_)
        {
            if (frameControlTriggered_[controlData] || frame < controlData.Frame)
            {
                continue;
            }

            frameControlTriggered_[controlData] = true;
            doControlEvent(controlData);
        }
    }

    private void doControlEvent(ControlData data)
    {
        // With no receiver set, the entry is still marked fired, so it is not retried in this
        // visit.
        if (controlReceiver_ == null)
        {
            Debug.LogWarning("制御ターゲットがない");
            return;
        }

        controlReceiver_.DoControlEvent(data.ControlEventKey);
    }
}
