/*
 * Manages a character's push-box colliders and the layer masks used to test them against the
 * world. Awake, which also runs in the editor because of ExecuteAlways, works from the parent
 * transform: it switches off a [Body]PushBox sibling that has children, makes every enabled
 * collider under the parent ignore the others, collects the enabled colliders on objects tagged
 * PushBox, and builds two layer masks from the parent's layer-collision settings.
 * CalculationBounds caches the world AABB of those push boxes and a radius derived from it, at
 * most once per Time.time value, and the query methods call it before their overlap tests. All
 * overlap queries share one 32-slot collider buffer, so each query's hits must be used before the
 * next query runs.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;

/// <summary>
/// コライダー管理
/// </summary>
[ExecuteAlways]
public class FigureColliders : MonoBehaviour
{
    [Header("ATField")]
    [SerializeField]
    private bool isDrawATField = true;
    [SerializeField]
    private float radiusATField = 2f;

    [Header("DengerField")]
    [SerializeField]
    private bool isDrawDengerField = true;
    [SerializeField]
    private float radiusDengerField = 2f;

    [Header("FormationField")]
    [SerializeField]
    private bool isDrawFormationField = true;
    [SerializeField]
    private float radiusFormationField = 2f;

    [Header("ViewPoint")]
    [SerializeField]
    private bool isDrawViewPoint = true;
    [SerializeField]
    private Vector3 pointViewPoint;

    [Header("---- 実行中 ----")]

    [Header("PushBox")]
    [SerializeField]
    private bool isDrawPushBox = true;

    [Header("ShadowField")]
    [SerializeField]
    private bool isDrawShadowField = true;

    // プレイヤー間のPushBoxのコリジョン対象のレイヤーをマスクして保持
    LayerMask collisionLayerMask_ = default;
    /// <summary>
    /// Same mask as collisionLayerMask_ minus the layer named MapGround;
    /// IsWallExistingBetweenTarget uses it so that ground contact does not count as a wall.
    /// </summary>
    LayerMask collisionLayerMaskIgnoreGround_ = default;

    /// <summary>コライダーキャストで取得するバッファ</summary>
    Collider[] tempRaycastColliderBuffer_ = new Collider[32];


    public float ATFieldRadius => radiusATField; 
    public float DengerRadius => radiusDengerField;
    public float FormationRadius => radiusFormationField;

    /// <summary>
    /// Only the y component is used, and the gizmo treats it as a world height at this object's XZ
    /// position, not as an offset from it.
    /// </summary>
    public float ViewHeightPoint => pointViewPoint.y;
    /// <summary>PushBoxのAABBの中心</summary>
    public Vector3 PushBoxBoundsCenter
    {
        get
        {
            // Calling CalculationBounds here refreshes the cache if this frame's time has not been
            // computed yet, so reads made before LateUpdate still see current push-box positions.
            CalculationBounds();
            return boundsPushBox_.center;
        }
    }

    /// <summary>影用</summary>
    public float ShadowRadius
    {
        get
        {
            CalculationBounds();
            return radiusPushBox_;
        }
    }

    #region デバッグ
    /// <summary>
    /// デバッグ表示
    /// </summary>
    private void OnDrawGizmos()
    {
        if (isDrawATField)
        {
            Gizmos.color = Color.red;
            GizmosDrawCircle(transform.position, radiusATField, Vector3.up);
        }
        if (isDrawDengerField)
        {
            Gizmos.color = Color.green;
            GizmosDrawCircle(transform.position, radiusDengerField, Vector3.up);
        }
        if (isDrawFormationField)
        {
            Gizmos.color = Color.blue;
            GizmosDrawCircle(transform.position, radiusFormationField, Vector3.up);
        }
        if (isDrawViewPoint)
        {
            Gizmos.color = Color.yellow;
            Gizmos.DrawSphere(new Vector3(transform.position.x, pointViewPoint.y, transform.position.z), 0.2f);
        }
        if (isDrawPushBox)
        {
            Gizmos.color = new Color(1f, 0f, 0f, 0.5f);
            Gizmos.DrawCube(boundsPushBox_.center, boundsPushBox_.size);
        }
        if (isDrawShadowField)
        {
            Gizmos.color = Color.black;
            // The shadow circle is centred on this object's position with the cached radius, while
            // the push-box cube uses the AABB centre, so the two need not line up.
            GizmosDrawCircle(transform.position, radiusPushBox_, Vector3.up);
        }
    }

    private void GizmosDrawCircle(Vector3 pos, float radius, Vector3 normal, int numSegments = 32)
    {
        // For the Vector3.up normal used here, normal.x < normal.z is false, so xDir is forward,
        // right becomes (1,0,0) and normalCross becomes (0,0,1). Each point is pos + right·cos θ·r
        // + normalCross·sin θ·r, so θ = 0 gives pos + right·r, the start point; with the default
        // 32 segments each step is 11.25 degrees.
        Vector3 xDir = (normal.x < normal.z) ? Vector3.right : Vector3.forward;
        Vector3 right = Vector3.Cross(normal, xDir).normalized;
        Vector3 normalCross = Vector3.Cross(right, normal).normalized;

        Vector3 previousPointOnCircle = pos + right * radius;
        float angle = Mathf.PI * 2 / numSegments; // ポリゴン数
        for (int i = 0; i < numSegments; i++)
        {
            // 角度をずらしながら次の位置を決める
            float theta;
            if (i == (numSegments - 1))
            {
                // 最初と最後を同じにして隙間を消す
                theta = 0;
            }
            else
            {
                theta = ((i + 1) * angle);
            }

            Vector3 pointInLocalCoordinate = new Vector3(Mathf.Sin(theta), 0, Mathf.Cos(theta)) * radius;
            Vector3 pointOnCircle = pos + normalCross * pointInLocalCoordinate.x + right * pointInLocalCoordinate.z;

            Gizmos.DrawLine(previousPointOnCircle, pointOnCircle);

            previousPointOnCircle = pointOnCircle;
        }
    }
    #endregion


    /// <summary>
    /// エディター上でコライダーの取得をして初期化
    /// </summary>
    private void Awake()
    {
        // The object is expected to have a parent, since every search in Awake is rooted there.
        var parent = transform.parent;

        for (int i = 0; i < parent.childCount; i++)
        {
            var child = parent.GetChild(i);

            if (child.name== "[Body]PushBox") 
            {
                // Only a [Body]PushBox that has children gets its own collider and every
                // MonoBehaviour on it disabled; colliders on its children are not touched here.
                // Doing this before the collider scans below means that disabled collider is
                // dropped both from the ignore pairs and from pushBoxColliders_.
                if (child.transform.childCount != 0) 
                {
                    Collider c = child.GetComponent<Collider>();
                    if (c)
                    {
                        c.enabled = false;
                    }
                    MonoBehaviour[] monoBehaviours = child.GetComponents<MonoBehaviour>();
                    foreach (var m in monoBehaviours)
                    {
                        m.enabled = false;
                    }
                }
                break; 
            } 
        }

        //> コリジョンの相互回避
        var colliderList = new List<Collider>(transform.parent.GetComponentsInChildren<Collider>());
        // GetComponentsInChildren without includeInactive already skips inactive objects, and this
        // line also drops disabled colliders. Each remaining pair is ignored once: 4 colliders
        // give 6 IgnoreCollision calls.
        colliderList.RemoveAll(item => !item.enabled);
        for (int i = 0; i < colliderList.Count; ++i)
        {
            for (int j = i + 1; j < colliderList.Count; ++j)
            {
                Physics.IgnoreCollision(colliderList[i], colliderList[j]);
            }
        }


        // 自身含むすべてのトランスフォームから、PushBoxを持ってるもののみコライダーを取得
        // Tagでの比較は、すべてのTransformへ発生
        // GetComponentでの取得はコライダーを持ってるもののみ発生
        var childTrans = transform.parent.GetComponentsInChildren<Transform>();
        var boxObjects = 
            childTrans.Where(t => t.CompareTag("PushBox"));
        
        var list = boxObjects.Select(t => t.GetComponent<Collider>()).ToList();
        // A tagged object without a Collider, or with a disabled one, is left out, so after Awake
        // pushBoxColliders_ may be empty but is not null.
        list.RemoveAll(item => item == null || !item.enabled);
        pushBoxColliders_ = list.ToArray();

        // エディタからは、個別のレイヤー設定がなく、
        //  親要素の設定をそのまま受け継ぐため、常に動的に設定される
        // 相互作用するレイヤーを取得して、マスク作成
        var interactLayers = Enumerable.Range(0, 31)
            .Where(layerIndex => LayerMask.LayerToName(layerIndex) != string.Empty); //> 空文字列でないもの
        
        // The masks follow the parent's layer, not this object's, and use the project's layer
        // collision matrix, checking the named layers among indices 0 to 30. Example: if only
        // layers 0 and 9 interact and layer 9 is MapGround, collisionLayerMask_ becomes 1 | 512 =
        // 513 and collisionLayerMaskIgnoreGround_ becomes 1.
        int objectLayer = transform.parent.gameObject.layer;
        var finalInteractLayers = interactLayers
            .Where(layerIndex => !Physics.GetIgnoreLayerCollision(objectLayer, layerIndex)); //> 無視レイヤー設定していない
        foreach (var i in finalInteractLayers)
        {
            collisionLayerMask_ |= 1<<i;
            if(LayerMask.LayerToName(i) != "MapGround") {
                collisionLayerMaskIgnoreGround_ |= 1<<i;    
            }
        }

        // Forced, because lastFrame_ starts at 0 and Time.time can also be 0 during the first
        // frame, which would make the cache check skip this first calculation.
        CalculationBounds(true);
    }

    /// <summary>
    /// 移動処理の後に実施
    /// </summary>
    private void LateUpdate()
    {
        // Runs after the frame's Update-time movement, so the cached AABB reflects the final
        // push-box positions; further calls with the same Time.time return at once.
        CalculationBounds();
    }

    /// <summary> 有効チェック </summary>
    public bool PushBoxValidate
    {
        get => (pushBoxColliders_ != null) && pushBoxColliders_.Count() > 0;
    }

    /// <summary> プライオリティタスク制御用 </summary>
    public bool PushBoxEnabled 
    {
        set
        {
            // Toggles every collider collected in Awake. Disabled colliders are not found by other
            // characters' overlap queries and are skipped by the penetration sum in
            // GetVelocityAfterCheckingPushBoxCollision.
            foreach (var c in pushBoxColliders_)
            {
                c.enabled = value;
            }
        }
    }
    public void SetPushBoxColliderLayer(string layer)
    {
        for (int i = 0; i < pushBoxColliders_.Length; ++i)
        {
            // Only the collider objects are moved to the new layer; collisionLayerMask_ and
            // collisionLayerMaskIgnoreGround_ keep the values built from the parent's layer in
            // Awake.
            pushBoxColliders_[i].gameObject.SetLayer(layer, true);
        }
    }

    /// <summary> PushBoxコライダーか </summary>
    public bool PushBoxContains(Collider collider)
    {
        for (int i = 0; i < pushBoxColliders_.Length; ++i)
        {
            // A linear scan; the queries below call it for every overlap hit so that this
            // character's own push boxes are dropped.
            if (pushBoxColliders_[i] != null &&
                pushBoxColliders_[i] == collider)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary> 複数あるPushBoxからAABBを作成する </summary>
    private void CalculationBounds(bool enforce = false)
    {
        // Time.time stays the same within one frame, so this caches the result per frame; enforce
        // bypasses the check.
        if (!enforce && lastFrame_ == Time.time) return;
        lastFrame_ = Time.time;

        // 描画の都合上、プレイヤーの座標設定されたPushBoxの座標は、すべてExtrapolation/Interpolationされてる。
        // ControllerのTransformではなく、ペアリングするFigure側のTransformで座標を生成すると
        // 全然違う座標が取得されることもあるので修正
        Bounds bounds = new Bounds(transform.parent.position, Vector3.zero);

        for (int i = 0; i < pushBoxColliders_.Length; ++i)
        {
            bounds.Encapsulate(pushBoxColliders_[i].bounds);
        }

        boundsPushBox_ = bounds;

        // XZが大きいほうを、影用の半径とする
        if (bounds.size.x > bounds.size.z)
        {
            // Example: an AABB 1.2 wide in X and 0.8 in Z gives a radius of 0.6; when the two
            // sizes are equal, the Z branch is taken.
            radiusPushBox_ = bounds.size.x / 2;
        }
        else
        {
            radiusPushBox_ = bounds.size.z / 2;
        }
    }

    #region コリジョンによる移動先の書き換え

    /// <summary>指定場所に移動した際に、衝突判定の回避をした座標</summary>
    public Vector3 GetValidPositionByCollision(Vector3 position)
    {
        var overlapColliders = GetPushBoxOverlapColliders(position);
        
        var writeResult = Vector3.zero; //< 回避後の座標

        foreach (var c in overlapColliders)
        {
            if (PushBoxContains(c))
            {
                // 自身のpushBoxとの交差判定はスキップ
                continue;
            }
            
            //> 自分が対象にしないコライダー（相手のpushboxなど）
            //> 拘束済みのpushboxは対象外

            for(int i=0; i< pushBoxColliders_.Length; ++i)
            {
                // Each push box is tested as if its transform were at position, keeping its
                // current rotation; ComputePenetration returns the direction and distance that
                // move it out of c, so normal*distance is the push-back. Example: two push boxes
                // each 0.1 into a wall whose normal is +X give an offset of (0.2, 0, 0).
                bool isHit;
                Vector3 normal;
                float distance;
                //> pushBox相手
                //> また、次の移動予定のPushBoxと交わる可能性のあるPushBox
                isHit = Physics.ComputePenetration(
                    pushBoxColliders_[i], position, pushBoxColliders_[i].transform.rotation,
                    c, c.gameObject.transform.position, c.gameObject.transform.rotation,
                    out normal, out distance);

                if (isHit)
                {
                    // Push-backs from all push boxes and all overlaps are summed.
                    writeResult += normal * distance;
                }
            }
        }

        // The offset is applied to the requested position.
        return position + writeResult;
    }
    /// <summary>指定場所に移動した際に、衝突判定がゼロになるかチェック</summary>
    public bool IsWallExistingBetweenTarget(Vector3 nextWorldPosition)
    {
        CalculationBounds();
        // The broad test is a sphere of the shadow radius around nextWorldPosition, using the mask
        // without MapGround; at most 32 hits fit the shared buffer, and further overlaps are not
        // reported.
        var interactCollCount = Physics.OverlapSphereNonAlloc(nextWorldPosition, radiusPushBox_,
                            tempRaycastColliderBuffer_, collisionLayerMaskIgnoreGround_, QueryTriggerInteraction.Ignore);

        for (int i = 0; i < interactCollCount; ++i)
        {
            if (PushBoxContains(tempRaycastColliderBuffer_[i]))
            {
                // 自身のpushBoxとの交差判定はスキップ
                continue;
            }

            // コライダーが交わるかつ方向、距離が返ってくるのでそちらでチェック
            for (int j = 0; j < pushBoxColliders_.Length; ++j)
            {
                if (Physics.ComputePenetration(
                    pushBoxColliders_[j], nextWorldPosition, pushBoxColliders_[j].transform.rotation,
                    tempRaycastColliderBuffer_[i], tempRaycastColliderBuffer_[i].transform.position, tempRaycastColliderBuffer_[i].transform.rotation,
                    out var normal, out var distance))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>指定場所に移動した際の、PushBoxの衝突による押し戻し量を取得</summary>
    public Vector3 GetVelocityAfterCheckingPushBoxCollision(Vector3 pushBoxNextFramePosition)
    {
        // キャッシュ作成
        CalculationBounds();

        //> 取得判定

        // remark
        // Physics.ComputePenetration：2つのコライダー間の衝突解決に必要な方向と距離を計算する

        List<Collider> selectedColliders = new List<Collider>();
        // Each push box's search area is its own shape placed at the next position, and its hits
        // are copied out of the shared buffer before the next push box's query overwrites it.
        for (int i = 0; i < pushBoxColliders_.Length; ++i)
        {
            var overlapCollidersCount = 0;
            var collider = pushBoxColliders_[i];

            switch (collider)
            {
                case CapsuleCollider capsuleCollider:
                    {
                        // Capsule direction 0, 1 and 2 map to the world X, Y and Z axes, and the
                        // segment ends sit half the height either side of the position: height 2
                        // on Y gives ends at ±1 in Y. Any other direction throws.
                        var direction = capsuleCollider.direction switch
                        {
                            0 => Vector3.right,
                            1 => Vector3.up,
                            2 => Vector3.forward,
                            _ => throw new Exception("Capsule push box direction error")
                        };
                        var offset = direction * capsuleCollider.height * 0.5f;

                        overlapCollidersCount = Physics.OverlapCapsuleNonAlloc(
                            pushBoxNextFramePosition - offset, pushBoxNextFramePosition + offset, capsuleCollider.radius,
                            tempRaycastColliderBuffer_, collisionLayerMask_, QueryTriggerInteraction.Ignore);
                        break;
                    }
                case BoxCollider boxCollider:
                    {
                        // Half the box size is passed as the half extents, oriented by the box's
                        // current rotation.
                        overlapCollidersCount = Physics.OverlapBoxNonAlloc(pushBoxNextFramePosition, boxCollider.size * 0.5f,
                            tempRaycastColliderBuffer_, boxCollider.transform.rotation, collisionLayerMask_, QueryTriggerInteraction.Ignore);
                        break;
                    }
                case SphereCollider sphereCollider:
                    {
                        overlapCollidersCount = Physics.OverlapSphereNonAlloc(pushBoxNextFramePosition, sphereCollider.radius,
                            tempRaycastColliderBuffer_, collisionLayerMask_, QueryTriggerInteraction.Ignore);
                        break;
                    }
                // Other collider types, such as MeshCollider, get no query and add no candidates.
                default:
                    break;
            }

            for (var j = 0; j < overlapCollidersCount; ++j)
            {
                if (!PushBoxContains(tempRaycastColliderBuffer_[j]))
                {
                    // pushBoxが含まれていない場合は対象
                    selectedColliders.Add(tempRaycastColliderBuffer_[j]);
                }
            }

        }

        var result = Vector3.zero;
        for (int i = 0; i < selectedColliders.Count; ++i)
        {
            for (int j = 0; j < pushBoxColliders_.Length; ++j)
            {
                if (pushBoxColliders_[j].enabled &&
                    Physics.ComputePenetration(
                    pushBoxColliders_[j], pushBoxNextFramePosition, pushBoxColliders_[j].transform.rotation,
                    selectedColliders[i], selectedColliders[i].transform.position, selectedColliders[i].transform.rotation,
                    out var normal, out var distance))
                {
                    var addResult = normal * distance;
                    result += addResult;
                }
            }

        }

        // HACK　Yの取得調整
        if (QuabetroSetting.HackGetVelocityAfterCheckingCollisionZeroOfY)
        {
            result.y = 0;
        }

        // Zero when nothing overlaps; otherwise the sum of every enabled push box's penetration
        // vector against every candidate.
        return result;
    }


    /// <summary> 指定場所に存在するColliderをPushBoxは除いて取得 </summary>
    public Collider[] GetPushBoxOverlapColliders(Vector3 nextWorldPosition)
    {
        CalculationBounds();
        var interactCollCount = Physics.OverlapSphereNonAlloc(nextWorldPosition, radiusPushBox_,
                            tempRaycastColliderBuffer_, collisionLayerMask_, QueryTriggerInteraction.Ignore);

        // The sphere hits are copied into a list here because the shape queries below reuse the
        // same buffer. If none remain, no shape query runs and an empty array is returned.
        List<Collider> tempCollider = new();
        for (int i = 0; i < interactCollCount; ++i)
        {
            if (!PushBoxContains(tempRaycastColliderBuffer_[i]))
            {
                // pushBoxが含まれていない場合は対象
                tempCollider.Add(tempRaycastColliderBuffer_[i]);
            }
        }

        List<Collider> interacts = new List<Collider>();
        foreach (var collider in tempCollider)
        {
            for (int i = 0; i < pushBoxColliders_.Length; ++i)
            {
                var overlapCollidersCount = 0;
                var pushBoxCollider = pushBoxColliders_[i];

                switch (pushBoxCollider)
                {
                    case CapsuleCollider capsuleCollider:
                        {

                            var direction = capsuleCollider.direction switch
                            {
                                0 => Vector3.right,
                                1 => Vector3.up,
                                2 => Vector3.forward,
                                _ => throw new Exception("Capsule push box direction error")
                            };

                            var offset = direction * capsuleCollider.height * 0.5f;

                            overlapCollidersCount = Physics.OverlapCapsuleNonAlloc(
                                nextWorldPosition - offset, nextWorldPosition + offset, capsuleCollider.radius,
                                tempRaycastColliderBuffer_, collisionLayerMask_, QueryTriggerInteraction.Ignore);

                            break;
                        }
                    case BoxCollider boxCollider:
                        {
                            overlapCollidersCount = Physics.OverlapBoxNonAlloc(nextWorldPosition, boxCollider.size * 0.5f,
                                tempRaycastColliderBuffer_, boxCollider.transform.rotation, collisionLayerMask_, QueryTriggerInteraction.Ignore);

                            break;
                        }
                    case SphereCollider sphereCollider:
                        {
                            overlapCollidersCount = Physics.OverlapSphereNonAlloc(nextWorldPosition, sphereCollider.radius,
                                tempRaycastColliderBuffer_, collisionLayerMask_, QueryTriggerInteraction.Ignore);

                            break;
                        }
                    default:
                        break;
                }

                // Each collider is added only once, however many candidates and push boxes
                // find it.
                for (var j = 0; j < overlapCollidersCount; ++j)
                {
                    if (!PushBoxContains(tempRaycastColliderBuffer_[j]) &&
                        !interacts.Contains(tempRaycastColliderBuffer_[j]))
                    {
                        // pushBoxが含まれていない場合は対象
                        interacts.Add(tempRaycastColliderBuffer_[j]);
                    }
                }
            }
        }
        //<< 衝突判定データの登録
        return interacts.ToArray();

    }
    #endregion



    #region 内部プロパティ


    /// <summary>
    /// Filled in Awake and null before that, so any method that reads it needs Awake to have run
    /// first.
    /// </summary>
    Collider[] pushBoxColliders_;
    Bounds boundsPushBox_;
    float lastFrame_ = 0f;
    /// <summary>
    /// Half of the larger XZ size of boundsPushBox_, used both as the sphere radius for broad
    /// overlap tests and for the shadow.
    /// </summary>
    float radiusPushBox_;

    #endregion
}
