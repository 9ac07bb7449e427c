/*
 * Draws a half-transparent red fan mesh on this object for a search range of a given distance and
 * angle. SettingSearchInfo stores the values and rebuilds the mesh at once, while Start loads the
 * material asynchronously from Addressables, so whichever finishes second puts the material on the
 * renderer. The outline is built from mirrored point pairs stepped across the angle, and
 * createMesh fans triangles from the origin through them.
 */
using Cysharp.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AddressableAssets;

public class SearchRangePainter : MonoBehaviour
{
    //  [内包型] ↓
    private struct SearchInfo
    {
        public float SearchDistance; //  検索距離
        public float SearchAngle;    //  検索角度
    }

    //  [定数] ↓
    private const string MATERIAL_PATH = "Assets/Scripts/Debug/ObjectDebugger/SearchTargetDebugger/SearchDebugMaterial.mat";

    //  [プロパティ] ↓
    //  ***** 円周上の頂点の奥行間隔 *****
    private float verticesLength_ { get => (float)(System.Math.PI * 2 / unitRadiusCircleVerticesCount_); }

    //  [変数] ↓
    // 情報
    private SearchInfo searchInfo_;

    // メッシュ
    private Mesh searchInfoMesh_;
    private Material meshMaterial_;

    //  [メソッド] ↓
    void Start()
    {
        loadingMaterial().Forget();
    }

    private async UniTask loadingMaterial()
    {
        var handler = Addressables.LoadAssetAsync<Material>(MATERIAL_PATH);
        await UniTask.WaitUntil(() => handler.IsDone);
        // Copying the loaded material lets the red color change without touching the shared asset.
        var mat = new Material(handler.Result);
        var color = Color.red;
        color.a = 0.5f;
        mat.color = color;
        meshMaterial_ = mat;
        // A mesh built before loading finished had a null material put on its renderer, so it gets
        // the material here; otherwise addSearchInfoMeshToObject applies it later.
        if (searchInfoMesh_ != null)
        {
            if (gameObject.TryGetComponent<MeshRenderer>(out var renderer))
            {
                renderer.SetMaterial(meshMaterial_,0);
            }
        }
    }

    //  検索範囲の情報設定
    public void SettingSearchInfo(float searchDistance,float searchAngle)
    {
        var info = new SearchInfo()
        {
            SearchAngle = searchAngle,
            SearchDistance = searchDistance,
        };
        searchInfo_ = info;
        // Each call builds a new Mesh.
        updateSearchInfoMesh();
    }

    //  ***** 検索範囲メッシュの更新
    private void updateSearchInfoMesh()
    {
        var vertices = getSearchInfoVertices();
        //  とりあえず作る
        searchInfoMesh_ = createMesh(vertices.Select(v=>v.ToUnity()).ToList());
        addSearchInfoMeshToObject();
    }

    //  ***** 検索情報の視覚化用の頂点の取得
    private List<Game.QuabetroVector3> getSearchInfoVertices()
    {
        var vertices = new List<Game.QuabetroVector3>();
        var oppositeList = new List<Game.QuabetroVector3>();
        //  ***** 検索範囲の真ん中ら辺から ****
        var middlePair = getPairVertices(searchInfo_.SearchAngle, searchInfo_.SearchDistance);
        addVerticesToList(middlePair, ref vertices, ref oppositeList);
        //  ***** 検索範囲の真ん中から左回り ****
        var offsetDegree = (float)(verticesLength_ * 360f / (System.Math.PI * 2 * searchInfo_.SearchDistance));
        // offsetDegree is the angle for an arc of verticesLength_ (2π / 12 ≈ 0.52 units) at
        // SearchDistance. Example: distance 5 gives 0.5236 × 360 / 31.4 ≈ 6°, so angle 30 adds
        // pairs at 24, 18, 12, 6 and, if the float stays non-negative, 0.
        for (var offset = searchInfo_.SearchAngle - offsetDegree; offset >= 0; offset -= offsetDegree)
        {
            var pair = getPairVertices(offset, searchInfo_.SearchDistance);
            addVerticesToList(pair, ref vertices, ref oppositeList);
        }

        // Key points run from the edge inward; appending the Value points in reverse carries the
        // outline to the other edge, and Reverse flips the whole run.
        for (var i = oppositeList.Count - 1; i >= 0; i--)
        {
            vertices.Add(oppositeList[i]);
        }
        vertices.Reverse(); //  反転
        return vertices;
    }

    private void addVerticesToList(KeyValuePair<Game.QuabetroVector3, Game.QuabetroVector3> verticePair, ref List<Game.QuabetroVector3> vertices, ref List<Game.QuabetroVector3> oppositeList)
    {
        //  絶対追加
        vertices.Add(verticePair.Key);
        //  被っていなかったら
        if(!Game.QuabetroVector3.Equal(verticePair.Key, verticePair.Value))
        {
            // At 0 degrees both points coincide, so the centerline point is stored once.
            oppositeList.Add(verticePair.Value);
        }
    }

    private KeyValuePair<Game.QuabetroVector3, Game.QuabetroVector3> getPairVertices(float degree, float distance)
    {
        // Rotating Forward × distance by +degree and -degree about Up gives points mirrored across
        // the forward axis, so SearchAngle covers each side.
        var root = Game.QuabetroVector3.Forward * distance;
        var left = Game.QuabetroQuaternion.AngleAxis(degree, Game.QuabetroVector3.Up) * root;
        var right = Game.QuabetroQuaternion.AngleAxis(-degree, Game.QuabetroVector3.Up) * root;
        return new KeyValuePair<Game.QuabetroVector3, Game.QuabetroVector3>(left,right);
    }

    private Mesh createMesh(List<Vector3> vertices)
    {
        // Inserting the origin at index 0 changes the caller's list; triangles (0, i, i+1) then
        // fan across the outline, so n outline points give n - 1 triangles.
        vertices.Insert(0, Vector3.zero);

        var triangles = new List<int>();
        for (var i = 1; i < vertices.Count - 1; i++)
        {
            triangles.Add(0); triangles.Add(i); triangles.Add(i + 1);
        }
        var mesh = new Mesh();
        mesh.vertices = vertices.ToArray();
        mesh.triangles = triangles.ToArray();
        mesh.RecalculateNormals();
        return mesh;
    }

    void Update()
    {
    }

    //  検索メッシュをオブジェクトに追加
    private void addSearchInfoMeshToObject()
    {
        if(searchInfoMesh_ == null)
        {
            return;
        }
        var filter = gameObject.AddComponentSingle<MeshFilter>();
        var renderer = gameObject.AddComponentSingle<MeshRenderer>();
        filter.mesh = searchInfoMesh_;
        // meshMaterial_ is still null here if loading has not finished; loadingMaterial applies it
        // later.
        renderer.SetMaterial(meshMaterial_, 0);
    }

    //  [実験用変数] ↓
    // 単位半径の円の頂点数
    private int unitRadiusCircleVerticesCount_ = 12;
}
