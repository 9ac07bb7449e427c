/*
 * Moves the object's Y onto the nearest surface tagged MapGround below a ray start point: once in
 * Start, and again whenever a new reference object is assigned. While SetNeedUpdatePosition(true)
 * is in effect and a reference is set, FixedUpdate snaps again each time the reference's Y has
 * moved more than allowError from the last recorded value. The ray begins allowError above the
 * reference, or above this object if there is none, so ground level with that point is still hit.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// 常に地面に固定される。
/// 参照オブジェクトが指定されている場合、参照オブジェクトのY位置が変更されたら、
/// 地面に吸着させるオブジェクトの位置も更新される。
/// </summary>
public class ForceOnGround : MonoBehaviour
{
    private UnityEngine.GameObject referenceObject_;

    /// <summary>
    /// Written only inside needResetToGround, not when a reference is assigned, so the first
    /// comparison uses 0 or the previous reference's Y.
    /// </summary>
    private float referenceLastY = 0f;

    private Vector3 rayCastStartPoint_ =>
        ( referenceObject_ != null
            ? referenceObject_.transform.position
            : transform.position ) + Vector3.up * allowError;

    /// <summary>
    /// レイキャストは相手のオブジェクト。
    /// ここの値と自分（地面に吸着させるオブジェクト）の地面が離れていたらtrue
    /// </summary>
    private bool needResetToGround
    {
        get
        {
            if (!needUpdate_)
            {
                return false;
            }

            if (referenceObject_ == null)
            {
                return false;
            }

            // The getter records the new Y when it reports movement. For example, with a last Y of
            // 2.0, a Y of 2.05 gives false, while 2.15 gives true and stores 2.15.
            bool needUpdate = Mathf.Abs(referenceObject_.transform.position.y - this.referenceLastY) > allowError;

            if (needUpdate)
            {
                referenceLastY = referenceObject_.transform.position.y;
            }

            return needUpdate;
        }
    }
    /// <summary>
    /// 許容する誤差
    /// </summary>
    private const float allowError = 0.1f;


    /// <summary>
    /// 更新するかどうか。
    /// 初回だけ更新したいなどのときに使う
    /// </summary>
    private bool needUpdate_ = false;

    void Start()
    {
        setOnGround();
    }

    /// <summary>
    /// 参照のオブジェクトを更新する
    /// </summary>
    /// <param name="target"></param>
    public void UpdateReferenceObject(UnityEngine.GameObject target)
    {
        referenceObject_ = target;
        setOnGround();
    }

    /// <summary>
    /// アップデートの必要性を調整する
    /// </summary>
    /// <param name="needUpdate"></param>
    public void SetNeedUpdatePosition(bool needUpdate)
    {
        needUpdate_ = needUpdate;
    }

    void FixedUpdate()
    {
        if (needResetToGround)
        {
            setOnGround();
        }
    }

    private void setOnGround()
    {
        float y = getGroundYPosition();

        gameObject.transform.SetPositionY( y);
    }

    /// <summary>
    /// 地面のY座標を取得する
    /// </summary>
    /// <returns></returns>
    private float getGroundYPosition()
    {
        // Casts 500 units down against all layers and ignores triggers; all hits are gathered
        // because the first one may not be ground.
        var hitInfoes = Physics.RaycastAll(rayCastStartPoint_, Vector3.down, 500f, -1, QueryTriggerInteraction.Ignore);

        var groundHits = hitInfoes.Where(hit => hit.collider.CompareTag("MapGround")).ToList();

        if (groundHits.Count < 1)
        {
            Debug.LogWarning("Not found ground");
            // With no ground below, the object is placed at Y 0.
            return 0f;
        }

        // The smallest distance is the highest ground below the start point, so an upper floor
        // wins over one beneath it.
        var first = groundHits.OrderBy(h => h.distance).First();

        return first.point.y;
    }
}
