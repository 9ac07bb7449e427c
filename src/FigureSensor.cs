/*
 * Base for figure sensors: FixedUpdate periodically gathers colliders on the sensor layer within
 * getRadius of the figure center, and Update passes the non-destroyed ones to the subclass's
 * updateViewModel in the same frame as the scan. Subclasses pick the layer, radius and collider
 * filter, and can cast a sphere toward a target to find what lies between.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using UnityEngine;

/// <summary>
///     キャラの周囲をセンサーで検知する脳のクラス
///     キャラのモデルに近い位置に設置
///     例えば検索センサーなどがある
/// </summary>
public abstract class FigureSensor : FigureCommandResponseHandler {
    private int lastTriggerStayFrame_ = 0;
    private HashSet<Collider> colliders_ = new HashSet<Collider>();
    private RaycastHit[] raycastHitBuffer_ = new RaycastHit[10];
    private Collider[] overlapColliderBuffer_ = new Collider[100];

    protected abstract LayerMask sensorLayerMask_ { get; }

    protected abstract void updateViewModel(IEnumerable<Collider> colliders);
    
    protected virtual string sensorTag_ => string.Empty;

    /// <summary> true : 自身自身を接触対象から除く</summary>
    protected virtual bool NotIncludeYourself => true;

    /// <summary> 何フレームに一度検出しに行くか</summary>
    protected virtual int sensorIntervalFrame_ => 6;

    /// <summary>
    /// True only in the frame of the latest scan, which makes Update report each scan once and lets
    /// later fixed steps in that frame rescan.
    /// </summary>
    private bool frameUpdateNow => lastTriggerStayFrame_ == Time.frameCount;

    private const float RAY_HITS_BETWEEN_TARGET_RADIUS = 0.25f;
    private const float RAY_HITS_BETWEEN_TARGET_RADIUS_OFFSET = 0.1f;

    protected virtual float getHeightLimit() => 8;
    protected virtual float getRadius() => 0;

    private void Update() {
        if (frameUpdateNow)
            updateViewModel(colliders_.Where(c => c != null));
    }

    private void FixedUpdate() {
        // With the default interval of 6, a scan at frame 100 is followed by the next at frame
        // 106.
        if (frameUpdateNow || lastTriggerStayFrame_ + sensorIntervalFrame_ <= Time.frameCount) {
            lastTriggerStayFrame_ = Time.frameCount;

            //add	OverlapSphereNonAllocで配列にあたり判定の結果を格納する
            AppUtil.ClearArray(overlapColliderBuffer_);
            // The buffer holds 100 colliders, so overlaps beyond that are not gathered.
            int len = Physics.OverlapSphereNonAlloc(figure_.CenterPosition, getRadius(),
                overlapColliderBuffer_, sensorLayerMask_);

            colliders_.Clear();
            for (int i = 0; i < len; ++i) {
                var sensorCollider = overlapColliderBuffer_[i];

                // Only the figure's own PushBox is excluded, and only while NotIncludeYourself is
                // true.
                var isNotMine =
                    !NotIncludeYourself ||
                    NotIncludeYourself && sensorCollider != figure_.PushBox;
                
                // Non-short-circuit & runs matchCollider for every overlap; colliders 8 or more
                // units above or below are rejected by default.
                var isMatchCollider = isNotMine
                                      & Mathf.Abs(sensorCollider.transform.position.y
                                                   - transform_.position.y) < getHeightLimit()
                                      & matchCollider(sensorCollider);
                
                if (isMatchCollider) {
                    colliders_.Add(sensorCollider);
                }
            }
        }
    }

    protected virtual bool matchCollider(Collider other) {
        return string.IsNullOrEmpty(sensorTag_) || other.CompareTag(sensorTag_);
    }

    protected IEnumerable<RaycastHit> getRayHitsBetweenTarget(Collider target, LayerMask checkLayerMask, bool drawDebugLine = false) {
        return getRayHitsBetweenTarget(figure_.CenterPosition, target, checkLayerMask, drawDebugLine);
    }
    
    protected IEnumerable<RaycastHit> getRayHitsBetweenTarget(Vector3 originPos, Collider target, LayerMask checkLayerMask, bool drawDebugLine = false)
    {
        return getRayHitsBetweenTarget(originPos, target.bounds.center, checkLayerMask, drawDebugLine);
    }

    protected IEnumerable<RaycastHit> getRayHitsBetweenTarget(Vector3 originPos, Vector3 targetCenter, LayerMask checkLayerMask, bool drawDebugLine = false)
    {
        var orgToTarget = targetCenter - originPos;

        AppUtil.ClearArray(raycastHitBuffer_);
        // A short downward cast checks for field geometry right below the origin; when found, the
        // origin rises 0.35 so the cast toward the target starts above the ground.
        var raySphereCnt = Physics.SphereCastNonAlloc(originPos, RAY_HITS_BETWEEN_TARGET_RADIUS, Vector3.down, raycastHitBuffer_, RAY_HITS_BETWEEN_TARGET_RADIUS_OFFSET, LayerTagPack.FieldLayerMask);
        if (raySphereCnt != 0)
            originPos.y += 0.35f;

        //RaycastHitを配列初期化する
        AppUtil.ClearArray(raycastHitBuffer_);

        if (drawDebugLine) {
            UnityEngine.Debug.DrawLine( originPos, targetCenter, Color.blue);
        }

        //backface hit はTrue
        Physics.queriesHitBackfaces = true;
        // Distance stops one sphere radius short of the target center; backface hits are enabled
        // only for this cast and restored afterwards.
        Physics.SphereCastNonAlloc(originPos, RAY_HITS_BETWEEN_TARGET_RADIUS, orgToTarget.normalized, raycastHitBuffer_, orgToTarget.magnitude - RAY_HITS_BETWEEN_TARGET_RADIUS,checkLayerMask);
        Physics.queriesHitBackfaces = false;

        // Lazily filters the shared 10-entry buffer, so callers must enumerate the result before
        // the next cast overwrites it.
        return raycastHitBuffer_.Where(value => value.transform != null);
    }
}
