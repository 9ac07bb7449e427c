/*
 * Moves an aim transform toward a followed target, with a constraint calculator limiting each
 * step. Start builds a cone or oval-cone calculator from the matching settings block; FixedUpdate
 * then asks it for the next aim position whenever a follow target is set. LookAtTargetFollowTo
 * starts following, and RemoveFollowTarget snaps the aim to a given default position and stops
 * following. ExecuteAlways makes these callbacks run in edit mode too.
 */
using System;
using NaughtyAttributes;
using UnityEngine;
using Views.FigureResponseHandler.FigureIk.LookAt.Rule.AimMover;


/// <summary>
/// 注目オブジェクトを移動させるクラス（Aim系）
/// </summary>
[ExecuteAlways]
public class LookAtAimMover : MonoBehaviour
{
    /// <summary>
    /// 制限方法の Type
    /// </summary>
    [Serializable]
    private enum MoveConstraintType
    {
        Cone,
        OvalCone,
    }

    /// <summary>
    /// 最大移動角度の計算方法
    /// </summary>
    [SerializeField]
    [NaughtyAttributes.Label("移動制限のタイプ")]
    private MoveConstraintType moveConstraintType_ = MoveConstraintType.Cone;

    /// <summary>
    /// 円錐の規制の設定
    /// </summary>
    [System.Serializable]
    public struct MoveConstraintInfo
    {
        /// <summary>
        /// Cone settings, passed whole to ConeRestriction; the inspector keeps the radius at 0 or
        /// more and the cone angle between 0 and 90.
        /// </summary>
        [NaughtyAttributes.AllowNesting]
        [NaughtyAttributes.Label("中心")]
        public Transform Center;

        [NaughtyAttributes.AllowNesting]
        [NaughtyAttributes.Label("球面半径")]
        [NaughtyAttributes.MinValue(0)]
        public float SphereRadius;

        [NaughtyAttributes.AllowNesting]
        [NaughtyAttributes.Label("円錐の角度")]
        [NaughtyAttributes.MinValue(0)]
        [NaughtyAttributes.MaxValue(90)]
        public float ConeAngle;

        [NaughtyAttributes.AllowNesting]
        [NaughtyAttributes.Label("最大移動角度 (角度/Frame)")]
        public float MaxAngularVelocity;

        [NaughtyAttributes.AllowNesting]
        [NaughtyAttributes.Label("最大距離 (距離/Frame)")]
        public float MaxMoveOffsetVelocity;
    };

    /// <summary>
    /// 円錐移動制限の設定
    /// </summary>
    [SerializeField]
    [NaughtyAttributes.Label("円錐移動制限の設定")]
    [NaughtyAttributes.ShowIf(nameof(moveConstraintType_), MoveConstraintType.Cone)]
    private MoveConstraintInfo targetMoveConstraintSetting_ = new MoveConstraintInfo();

    /// <summary>
    /// だ円形円錐の設定
    /// </summary>
    [System.Serializable]
    public struct OvalConeMoveConstraintInfo
    {
        /// <summary>
        /// Oval-cone settings, passed to OvalConeRestriction; the vertical and horizontal angles
        /// are set separately, and the inspector keeps each between 0 and 89.
        /// </summary>
        [NaughtyAttributes.AllowNesting]
        [NaughtyAttributes.Label("中心")]
        public Transform Center;

        [NaughtyAttributes.AllowNesting]
        [NaughtyAttributes.Label("球面半径")]
        [NaughtyAttributes.MinValue(0)]
        public float SphereRadius;

        [NaughtyAttributes.AllowNesting]
        [NaughtyAttributes.Label("上下の角度")]
        [Range(0f, 89f)]
        public float UpDownAngle;

        [NaughtyAttributes.AllowNesting]
        [NaughtyAttributes.Label("左右の角度")]
        [Range(0f, 89f)]
        public float LeftRightAngle;

        [NaughtyAttributes.AllowNesting]
        [NaughtyAttributes.Label("最大移動角度 (角度/Frame)")]
        public float MaxAngularVelocity;

        [NaughtyAttributes.AllowNesting]
        [NaughtyAttributes.Label("最大距離 (距離/Frame)")]
        public float MaxMoveOffsetVelocity;
    };

    /// <summary>
    /// だ円形円錐の設定
    /// </summary>
    [SerializeField]
    [NaughtyAttributes.Label("楕円形錐移動制限の設定")]
    [NaughtyAttributes.ShowIf(nameof(moveConstraintType_), MoveConstraintType.OvalCone)]
    private OvalConeMoveConstraintInfo ovalConeConstraintSetting_ = new OvalConeMoveConstraintInfo();

    /// <summary>
    /// 移動制限された注目地点
    /// </summary>
    [SerializeField]
    [NaughtyAttributes.Label("注目目標")]
    private Transform aim_ = null;

    /// <summary>
    /// 注目を移動したい目標の座標
    /// </summary>
    [NaughtyAttributes.ShowNonSerializedField]
    [NaughtyAttributes.BoxGroup("デバッグ用")]
    private Transform target_ = null;

    /// <summary>
    /// 注目を移動させるクラス
    /// </summary>
    private BaseAimPosCalculator aimPosCalculator_ = null;

    /// <summary>
    /// 注目確度を更新するかどうか
    /// </summary>
    /// <returns></returns>
    private bool toUpdateAimPosition_ => target_ != null;

    private void Start()
    {
        // The calculator is chosen only here, so changing the constraint type later has no effect
        // until Start runs again.
        switch(moveConstraintType_)
        {
            case MoveConstraintType.Cone:
                aimPosCalculator_ = new ConeRestriction(targetMoveConstraintSetting_);
                break;

            case MoveConstraintType.OvalCone:
                // The settings block for the type that is not selected is not used.
                aimPosCalculator_ = new OvalConeRestriction(ovalConeConstraintSetting_);
                break;
        }
    }

    private void FixedUpdate()
    {
        // 注目状態でない場合はスキップ
        if (toUpdateAimPosition_)
        {
            updateAimPosition();
        }
    }

    private void Update()
    {
        debugView();
    }

    /// <summary>
    /// 制限された注目位置の更新
    /// </summary>
    private void updateAimPosition()
    {
        // The calculator receives the target's world position and the current aim transform, and
        // returns where the aim goes this step.
        var nextPos = aimPosCalculator_.GetNextPosition(target_.position, aim_);
        aim_.SetPosition(nextPos);
    }

    /// <summary>
    /// 注目オブジェクトをターゲットを追従するように移動する
    /// </summary>
    /// <param name="followTarget"></param>
    public void LookAtTargetFollowTo(Transform followTarget)
    {
        // Only stores the target; movement starts on the next FixedUpdate.
        target_ = followTarget;
    }

    /// <summary>
    /// 注目ターゲットによる移動を解除する。
    /// </summary>
    public void RemoveFollowTarget(Transform defaultPosition)
    {
        // The aim jumps straight to the default position, with no constrained step, before
        // following stops.
        aim_.SetPosition(defaultPosition.position);
        target_ = null;
    }


    /// <summary>
    /// デバック表示
    /// </summary>
    private void debugView()
    {
    }
}
