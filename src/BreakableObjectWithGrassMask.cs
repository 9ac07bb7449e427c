/*
 * Stages a grass break: InitBeforeProcess takes the contact point, push direction and break type,
 * and builds explosion force data from a random strength scaled by a per-type multiplier, the
 * configured radius and the direction. Process and Awake do nothing here, and pending invokes are
 * cancelled when the component is disabled or destroyed.
 */
using System;
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;

public class BreakableObjectWithGrassMask : BreakableObjectStaging
{
    // 草オブジェクト
    [SerializeField, Label("草オブジェクト"), Required] private GameObject grass_;

    // 衝突処理のコンポーネント
    [SerializeField, Label("衝突処理のコンポーネント"), Required]
    [Foldout("アニメーション設定")]
    private ForceReceiver forceReceiver_ = null;

    // 草に当たったときのイベント処理
    [SerializeField, Label("草に当たったときのイベント処理")]
    private Action<BreakableObject, ForceReceiver.ExplosionForceData> grassHitEvent_;

    private ForceReceiver.ExplosionForceData forceData_;

    // 衝突のインパクト Random Range Min(X) Max(Y)
    [SerializeField, Label("衝突のインパクト Random Range Min(X) Max(Y)"),
     Foldout("アニメーション設定")]
    private Vector2 forcePower_ = new(150, 1000);

    // 衝突の範囲
    [SerializeField, Label("衝突の範囲"), Foldout("アニメーション設定")] private float forceRadius_ = 150;

    public HashSet<HitGrassData> HitGrassDatas = new();
    private float forceBurst_ = 1f;

    /// <summary>
    /// ContactBreaking scales the force by 1.2 and DamageBreak by 1.5; any other type keeps the
    /// multiplier from the previous call, which starts at 1. With the default range 150 to 1000, a
    /// DamageBreak gives a force between 225 and 1500.
    /// </summary>
    public override void InitBeforeProcess(Vector3 contactPosition, Vector3 forceDirection, BreakableObject.BrokenType brokenType)
    {
        switch (brokenType)
        {
            case BreakableObject.BrokenType.ContactBreaking: forceBurst_ = 1.2f; break;
            case BreakableObject.BrokenType.DamageBreak: forceBurst_ = 1.5f; break;
        }
        
        forceData_ = new ForceReceiver.ExplosionForceData
        {
            Force = UnityEngine.Random.Range(forcePower_.x, forcePower_.y) * forceBurst_,
            ExplosionPoint = contactPosition,
            Radius = forceRadius_,
            ExtraForceDirection = forceDirection
        };
    }
    
    private void Awake() { }

    public override void Process() { }
    
    private void OnDestroy() { CancelInvoke(); }
    private void OnDisable() { CancelInvoke(); }
}
