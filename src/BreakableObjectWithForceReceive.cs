/*
 * Break staging that scatters pieces through a ForceReceiver. InitBeforeProcess must run first: it
 * picks a force multiplier from the break type and stores the explosion data. Process then
 * detaches the receiver and applies that data.
 */
using UnityEngine;
using NaughtyAttributes;

public class BreakableObjectWithForceReceive : BreakableObjectStaging
{
    // 衝突処理のコンポーネント
    [Label("衝突処理のコンポーネント")]
    [SerializeField]
    [RequiredAttribute]
    private ForceReceiver forceReceiver_;

    private ForceReceiver.ExplosionForceData forceData_;

    // 衝突のインパクト Random Range
    [Label("衝突のインパクト Random Range Min(X) Max(Y)")]
    [SerializeField]
    private Vector2 forcePower_ = new Vector2(150f, 1000f);

    // 衝突の範囲
    [Label("衝突の範囲")]
    [SerializeField]
    private float forceRadius_ = 150f;

    // 追加で加えるインパクトの倍率
    private float forceBurst_ = 1f;

    public override void InitBeforeProcess(Vector3 contactPosition, Vector3 forceDirection, BreakableObject.BrokenType brokenType)
    {
        // Contact breaks use 1.2 and damage breaks 1.5. With the default range 150–1000, a damage
        // break gets a force between 225 and 1500, and any other type keeps the previous
        // multiplier.
        switch (brokenType)
        {
            case BreakableObject.BrokenType.ContactBreaking:
                forceBurst_ = 1.2f;
                break;
            case BreakableObject.BrokenType.DamageBreak:
                forceBurst_ = 1.5f;
                break;
        }

        forceData_ = new ForceReceiver.ExplosionForceData
        {
            Force = Random.Range(forcePower_.x, forcePower_.y) * forceBurst_,
            ExplosionPoint = contactPosition,
            Radius = forceRadius_,
            ExtraForceDirection = forceDirection
        };
    }

    public override void Process()
    {
        if (forceReceiver_ != null)
        {
            // 数回に分けて壊される場合があるので、
            // 最初に壊されたタイミングで演出が再生されるように
            // 先に親から切り離しておく。
            forceReceiver_.transform.SetParent(null);

            forceReceiver_.GetExplosionForce(forceData_);

        }
    }
}
