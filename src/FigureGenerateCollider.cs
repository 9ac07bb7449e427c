/*
 * Editor helper that rebuilds a sibling "[Body]PushBox" capsule collider from the colliders under
 * a sibling "Root". The inspector button runs Generate. It merges the bounds of every enabled
 * child collider, derives a radius from them, and replaces the push box's collider with a new
 * capsule. OnDrawGizmos draws the last generated bounds and radius while the generated flag is
 * set. It then draws the current push box capsule every time, whether or not Generate has run.
 */
using System.Collections.Generic;
using Game;
using NaughtyAttributes;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class FigureGenerateCollider : MonoBehaviour
{
    private void OnDrawGizmos()
    {
        // The three fields below hold the result of the last Generate call, so the red box and the
        // green circle appear only after a successful run.
        if (generatedNewPushBox_)
        {
            Gizmos.color = new UnityEngine.Color(1,0,0,0.5f);
            Gizmos.DrawCube(boundsNewPushBox_.center, boundsNewPushBox_.size);
        
            Gizmos.color = UnityEngine.Color.green;
            // Drawn at the world origin in the XZ plane, because the normal is up.
            GizmosDrawCircle(UnityEngine.Vector3.zero, radiusNewPushBox_, UnityEngine.Vector3.up);
        }
        
        GameObject pushBox = FindGameObject("[Body]PushBox");
        
        if (pushBox)
        {
            CapsuleCollider col = pushBox.GetComponent<CapsuleCollider>();
            if (col)
            {
                // The collider's local center is expressed along the push box's world axes, with
                // rotation applied and scale left out, so it can be added to the world position
                // below.
                var worldPos = pushBox.transform.right * col.center.x + 
                               pushBox.transform.up * col.center.y +
                               pushBox.transform.forward * col.center.z;
        
                // Unity's capsule primitive has radius 0.5 and height 2, so these ratios resize
                // that mesh to the collider. For example, radius 0.3 and height 1.8 give a scale
                // of (0.6, 0.9, 0.6).
                var scale = new UnityEngine.Vector3(col.radius / 0.5f, col.height / 2, col.radius / 0.5f);
                UnityEngine.Quaternion rot;
                // The primitive's long axis is Y. Direction 0 (X) turns it 90° about Z, direction
                // 2 (Z) turns it 90° about X, and direction 1 turns it about Y, which leaves it
                // upright.
                switch (col.direction)
                {
                    case 0: rot = Quaternion.Euler( UnityEngine.Vector3.forward * 90); break;
                    case 1: rot = Quaternion.Euler( UnityEngine.Vector3.up * 90); break;
                    case 2: rot = Quaternion.Euler( UnityEngine.Vector3.right * 90); break;
                    default: rot = Quaternion.Euler(UnityEngine.Vector3.zero); break;
                }
                
                Gizmos.color = UnityEngine.Color.green;
                Gizmos.DrawMesh(GeneratePrimitiveMesh(PrimitiveType.Capsule), pushBox.transform.position + worldPos,
                    pushBox.transform.rotation * rot, scale);
            }
        }
    }

    private bool generatedNewPushBox_ = false;
    private Bounds boundsNewPushBox_;
    private float radiusNewPushBox_;
    
    private void GizmosDrawCircle(UnityEngine.Vector3 pos, float radius, UnityEngine.Vector3 normal, int numSegments = 32)
    {
        // 回転軸を求める
        UnityEngine.Vector3 rotAxis = (normal.x < normal.z ? UnityEngine.Vector3.right : UnityEngine.Vector3.forward);

        // 半径ベクトル用の外積を求める
        UnityEngine.Vector3 v0 = UnityEngine.Vector3.Cross(normal, rotAxis).normalized;

        // 半径ベクトルをもう一つ用意（両方のベクトルに垂直なベクトル
        UnityEngine.Vector3 v1 = UnityEngine.Vector3.Cross(v0, normal).normalized;

        // 開始位置は v0 から
        UnityEngine.Vector3 prevPos = pos + (v0 * radius);

        // Angle step in radians: 32 segments give 11.25° per segment.
        float rad = 360.0f / numSegments * Mathf.Deg2Rad;
        for (int i = 0; i < numSegments; i++)
        {
            // The last segment uses angle 0, so the circle closes exactly on the starting point v0
            // * radius.
            float y = (i == (numSegments - 1)) ? 0 : (i + 1) * rad;

            UnityEngine.Vector3 nextPos = (new UnityEngine.Vector3(Mathf.Sin(y), 0, Mathf.Cos(y)) * radius);

            // ベクトルの向きを変える
            UnityEngine.Vector3 p = pos + (v1 * nextPos.x) + (v0 * nextPos.z);

            //ギズモを書く
            UnityEngine.Gizmos.DrawLine(prevPos, p);

            // 次の位置を設定
            prevPos = p;
        }
    }
    
    /// <summary>
    /// Builds a temporary primitive and destroys it at once, keeping its shared mesh. This runs on
    /// every gizmo draw.
    /// </summary>
    private Mesh GeneratePrimitiveMesh(PrimitiveType type)
    {
        //　プリミティブを作る
        GameObject primitive = GameObject.CreatePrimitive(type);

        // メッシュを取得する
        Mesh m = primitive.GetComponent<MeshFilter>().sharedMesh;

        // 余分になったプリミティブを消す
        DestroyImmediate(primitive);

        return m;
    }
    
    /// <summary>
    /// Searches only the direct children of this object's parent, which are its siblings and
    /// itself, and returns the first match. It needs a parent.
    /// </summary>
    private GameObject FindGameObject(string name)
    {
        for (int i = 0; i < transform.parent.childCount; i++)
        {
            var t = transform.parent.GetChild(i);
            if (t.name == name)
            {
                return t.gameObject;
            }
        }

        return null;
    }

    [Button("Generate", EButtonEnableMode.Always)]
    private void Generate()
    {
        GameObject rootObj = FindGameObject("Root");
        if (rootObj == null)
        {
            return;
        }
        
        // Bounds and radius are written through ref even when no collider is found. Only the
        // returned flag decides whether the push box is replaced.
        generatedNewPushBox_ = AnalyzeCollider(rootObj, ref boundsNewPushBox_, ref radiusNewPushBox_);
        if (generatedNewPushBox_)
        {
            // The first Collider of any type on the push box is destroyed immediately, so only the
            // new capsule remains.
            RemoveCollision("[Body]PushBox");
            AddCapsuleCollision("[Body]PushBox",boundsNewPushBox_, radiusNewPushBox_);
        }
    }

    private void AddCapsuleCollision(string name, Bounds bounds,  float radius)
    {        
        GameObject go = FindGameObject(name);
        if (go == null)
        {
            return;
        }
        CapsuleCollider col = go.AddComponent<CapsuleCollider>();
        col.radius = radius;
        col.center = bounds.center;
        col.height = bounds.size.y;
    }

    private void RemoveCollision(string name)
    {
        GameObject go = FindGameObject(name);
        if (go)
        {
            Collider col = go.GetComponent<Collider>();
            if (col)
            {
                DestroyImmediate(col);
            }
        }
    }
    
    // コライダーの情報を取得
    private bool AnalyzeCollider(GameObject targetObject,ref Bounds bounds, ref float radius)
    {
        List<Collider> colliders = new List<Collider>(targetObject.GetComponentsInChildren<Collider>());
        // Disabled colliders are dropped before merging, so they neither widen the bounds nor
        // count toward the success result.
        colliders.RemoveAll((item) => !item.enabled);
        
        // Encapsulation starts from a zero-size box at the world origin, so the merged bounds
        // always contain the origin.
        bounds = new Bounds(UnityEngine.Vector3.zero, UnityEngine.Vector3.zero);
        
        for (int i = 0; i < colliders.Count; i++)
        {
            bounds.Encapsulate(colliders[i].bounds);
        }
        
        // The radius is half the larger horizontal extent. A size of x 1.2 and z 0.8 gives a
        // radius of 0.6.
        if (bounds.size.x > bounds.size.z)
        {
            radius = bounds.size.x / 2.0f;
        }
        else
        {
            radius = bounds.size.z / 2.0f;
        }
        
        return colliders.Count != 0;
    } 
}
