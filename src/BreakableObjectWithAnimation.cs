/*
 * Break staging that only plays the animator's "Hit" state asynchronously; its setup and
 * synchronous steps do nothing.
 */
using System;
using UnityEngine;
using NaughtyAttributes;
using Cysharp.Threading.Tasks;

public class BreakableObjectWithAnimation : BreakableObjectStaging
{
    // アニメーターコンポーネント
    [Label("アニメータ設定")]
    [SerializeField]
    [RequiredAttribute]
    private Animator animator_;

    public override void InitBeforeProcess(Vector3 contactPosition, Vector3 forceDirection, BreakableObject.BrokenType brokenType)
    {
    }

    public override void Process()
    {
    }

    public override async UniTask AsyncProcess()
    {
        await animator_.PlayAsync("Hit");
    }
}
