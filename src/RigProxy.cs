/*
 * Scales a rig's weight by a shared base weight that comes from a switch controller. The rig's
 * weight is set to the proxy weight times the base weight. It is recomputed when either value
 * changes, through the Weight setter or through the controller subscription made in Init.
 */
using System;
using NaughtyAttributes;
using UnityEngine;
using UniRx;
using UnityEngine.Animations.Rigging;
using Views.FigureResponseHandler.FigureIk.LookAt.IkSettingSwitcher;


/// <summary>
/// リグの switchのためのプロキシ
/// </summary>
public class RigProxy : MonoBehaviour
{
    /// <summary>
    /// ハンドルリグ
    /// </summary>
    private Rig handleRig_ = null;

    /// <summary>
    /// ハンドルリグ
    /// </summary>
    public Rig HandleRig => handleRig_;

    /// <summary>
    /// Copies of the current rig weight and its two factors, shown in the inspector.
    /// </summary>
    [SerializeField, ProgressBar("Rigに反応する Weight", 1f, EColor.Blue)]
    private float handleRigWeight_ = 0f;

    [SerializeField, ProgressBar("Base Weight", 1f, EColor.White)]
    private float baseWeight_ = 0f;

    [SerializeField, ProgressBar("Rig 切り替え用 Weight", 1f, EColor.Green)]
    private float proxyWeight_ = 0f;

    /// <summary>
    /// ハンドルリグへの代理 Weight
    /// </summary>
    public float Weight {
        get  {
            return proxyWeight_;
        }
        set {
            proxyWeight_ = value;
            updateWeight();
        }
    }

    /// <summary>
    /// SwitchRig system
    /// </summary>
    private IEnableSwitchRig centralController_ = null;

    
    /// <summary>
    /// ハンドルリグを設定する。
    /// </summary>
    /// <param name="handleRig"></param>
    public void Init(Rig handleRig, IEnableSwitchRig controller, GameObject rigHolder)
    {
        handleRig_   = handleRig;
        centralController_ = controller;
        baseWeight_  = controller.BaseWeight;
        
        // Uses the rig's current weight as the proxy weight and applies it at once: a rig at 1
        // with a base weight of 0.5 drops to 0.5.
        Weight = handleRig.weight;

        // The subscription ends with rigHolder, not with this component.
        controller.ObserveEveryValueChanged(v=>v.BaseWeight)
            .Subscribe(updateBaseWeight).AddTo(rigHolder);
    }

    /// <summary>
    /// Base Weightを更新する
    /// </summary>
    /// <param name="weight"></param>
    private void updateBaseWeight(float weight)
    {
        baseWeight_ = weight;
        updateWeight();
    }

    /// <summary>
    /// Rigの weightを更新する
    /// </summary>
    private void updateWeight()
    {
        // Example: a proxy weight of 0.5 and a base weight of 0.8 give a rig weight of 0.4. Init
        // has to run first, since handleRig_ is null until then.
        handleRig_.weight = proxyWeight_ * baseWeight_;

        // デバッグ用
        handleRigWeight_ = handleRig_.weight;
    }
}
