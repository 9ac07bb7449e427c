/*
 * Draws debug overlays of target-search scoring: a circle of MaxDistance radius plus one score
 * contour for each further color, each a fan mesh with its own colored material copy. Start reads
 * the distance and weights from game config and creates the calculator, then loads the base
 * material from Addressables and builds the meshes. Update redraws them each frame with
 * Graphics.DrawMesh once they exist, and CalculateMeshData rebuilds them from the current fields.
 */
using Cysharp.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AddressableAssets;
using static SearchTarget.SearchTargetCalculator;

public class SearchTargetDebug : MonoBehaviour
{
    private struct DrawData
    {
        public Vector3 Position;
        public float Score;
    }

    private const string MATERIAL_PATH = "Assets/Scripts/Debug/ObjectDebugger/SearchTargetDebugger/SearchDebugMaterial.mat";

    //  [定数] ↓
    [SerializeField]
    [Header("計算方法")]
    public SearchTargetStrategyType calculateStrategy = SearchTargetStrategyType.DistanceThenAngle;
    public bool useDebugParam = false;
    /// <summary>
    /// Color 0 fills the MaxDistance circle and colors 1 to 4 fill the score contours; alpha 0.8
    /// becomes 204 as Color32.
    /// </summary>
    [Header("レベルの色")]
    [SerializeField]
    private List<Color32> LevelColor = new List<Color32>()
    {
        new Color(0f,0.5f,1f,0.8f),     //  群青色
        new Color(0f,1f,0f,0.8f),       //  緑
        new Color(1f,1f,0f,0.8f),       //  黄色
        new Color(1f,0.5f,0f,0.8f),     //  橙
        new Color(1f,0f,0f,0.8f),       //  赤
    };
    //  [プロパティ] ↓
    private float circleTargetLengthDistance { get => (float)(System.Math.PI * 2 * TestUnitDistance / InnerTargetCount); }

    //  [変数] ↓
    // 計算クラス
    private SearchTarget.SearchTargetCalculator calculator_;
    //  [実験用変数] ↓
    [SerializeField]
    [Header("最大検索距離")]
    private float MaxDistance;
    [SerializeField]
    [Header("距離のウェイト")]
    public float DistanceWeight;
    [SerializeField]
    [Header("角度のウェイト")]
    public float AngleWeight;
    [SerializeField]
    [Header("優先計算の距離")]
    public float PriorityDistance;
    [SerializeField]
    [Header("優先計算の角度")]
    public float PriorityAngle;
    [SerializeField]
    [Header("デバッグ用マテリアル")]
    private Material material_;
    [SerializeField]
    [Header("値の形")]
    private PoolBehaviour IndicatorPool;
    /// <summary>
    /// With InnerTargetCount this gives circleTargetLengthDistance = 2π × 1 / 12 ≈ 0.52 units, the
    /// arc between outline points.
    /// </summary>
    private float TestUnitDistance = 1f;
    private int InnerTargetCount = 12; //  [測る方に依存する]
    /// <summary>
    /// Static, so the value CalculateMeshData sets is shared by every instance.
    /// </summary>
    public static bool IsUseSearchDebugParameter = false;

    //  メッシュ群
    private Dictionary<Mesh, Material> meshData_;

    //  [メソッド] ↓
    void Start()
    {
        // If the player lookup throws, the exception is swallowed and MaxDistance keeps its
        // serialized value.
        try
        {
            MaxDistance = Quabetro.Middleware.GameMaster.Player.Figure.Template.SearchInfo.NormalSearchRange;
        }
        catch (System.Exception)
        {
        }
        DistanceWeight = Game.G.LockTargetConfig.DistanceWeight;
        AngleWeight = Game.G.LockTargetConfig.AngleWeight;
        // PriorityDistance is half of MaxDistance, derived only here, so later MaxDistance edits
        // leave it unchanged.
        PriorityDistance = MaxDistance * 0.5f;
        PriorityAngle = 30f;
        calculator_ = new SearchTarget.SearchTargetCalculator(calculateStrategy);
        init().Forget();
    }

    private async UniTask init()
    {
        var handler = Addressables.LoadAssetAsync<Material>(MATERIAL_PATH);
        await UniTask.WaitUntil(() => handler.IsDone);
        material_ = handler.Result;
        CalculateMeshData();
    }

    void Update()
    {
        Draw();
    }

    //  ***** デバッグ用のメッシュ群の計算開始
    public void CalculateMeshData()
    {
        // Needs calculator_ from Start and a loaded material_, since every mesh copies it.
        IsUseSearchDebugParameter = useDebugParam;
        calculator_.SetStrategy(calculateStrategy);
        meshData_ = createAllMesh();
    }

    private float getDegreeOffsetByRadius(float r)
    {
        // Degrees that span circleTargetLengthDistance at radius r: r = 10 gives 0.5236 × 360 /
        // 62.83 ≈ 3°.
        return (float)(circleTargetLengthDistance * 360f / (System.Math.PI * 2.0 * r));
    }

    //  描画
    private void Draw()
    {
        if (meshData_ == null)
        {
            return;
        }
        var layer = LayerMask.NameToLayer("Default");
        var i = 0;
        foreach (var kvp in meshData_)
        {
            var mesh = kvp.Key;
            var mat = kvp.Value;
            // Each later mesh sits 0.01 units higher so the layers do not share one plane; all of
            // them follow this object's position and rotation.
            Graphics.DrawMesh(mesh, transform.position + Vector3.up * 0.01f * i, transform.rotation, mat, layer);
            i++;
        }
    }

    //  ***** すべてのデバッグ用のメッシュを作成
    private Dictionary<Mesh,Material> createAllMesh()
    {
        // With five colors calcYet is 0.2; the loop makes contours at 0.2, 0.4, 0.6 and 0.8 with
        // colors 1 to 4, because the fifth float sum rounds to exactly 1 and ends it.
        var calcYet = 1f / LevelColor.Count;
        var meshData = new Dictionary<Mesh, Material>();
        //  最初は自分から一番遠い円のメッシュを作成
        var circleVertices = getCircleVertices(MaxDistance);
        var circleMesh = createMesh(circleVertices);
        var mat1 = new Material(material_);
        mat1.color = LevelColor[0];
        meshData.Add(circleMesh,mat1);

        var levelIndex = 1;
        for(float f = calcYet; f < 1f; f += calcYet, levelIndex++)
        {
            var scoreMesh = CreateMeshByScore(f); //  評価
            var color = LevelColor[levelIndex];
            var mat = new Material(material_);
            mat.color = color;
            meshData.Add(scoreMesh, mat);
        }
        return meshData;
    }

    //  ***** 指定範囲の円の頂点の取得
    private List<Vector3> getCircleVertices(float radius)
    {
        // Steps d from 0 up to at most 360 by the arc spacing, starting from transform.forward ×
        // radius, so the circle follows this object's facing.
        var degreeOffset = (float)(circleTargetLengthDistance * 360 / (System.Math.PI * 2 * radius));
        var list = new List<Vector3>();
        for (var d = 0f; d <= 360f; d += degreeOffset)
        {
            // ***** 探索のための仮想プレイヤー座標 ****
            var virtualPlayerPosition = new Game.QuabetroVector3(transform.forward * radius);
            // ***** 位置 ****
            var position = Game.QuabetroQuaternion.AngleAxis(d, Game.QuabetroVector3.Up) * virtualPlayerPosition; //  X-Z平面
            list.Add(position.ToUnity());
        }
        return list;
    }

    //  ***** 敵の検索位置のメッシュを作成
    private Mesh createMesh(List<Vector3> vertices)
    {
        // Adds the origin at index 0 of the passed list and fans triangles (0, i, i+1): n outline
        // points give n - 1 triangles.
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
    //  ***** 点数のメッシュを作成
    private Mesh CreateMeshByScore(float score)
    {
        var circleVertices = getVerticesByScore(score);
        return createMesh(circleVertices);
    }

    //  ***** 点数単位の頂点を取得 ****
    private List<Vector3> getVerticesByScore(float score)
    {
        // Scores use a virtual player at the origin facing +Z; Draw then places the result at this
        // object's transform.
        var variables = new CalculateVariables()
        {
            PlayerPosition = new Game.QuabetroVector3(),
            PlayerForward = new Game.QuabetroVector3(Vector3.forward),
            MaxDistance = MaxDistance,
            DistanceWeight = DistanceWeight,
            AngleWeight = AngleWeight,
            PriorityDistance = PriorityDistance,
            PriorityAngle = PriorityAngle,
        };
        return calculator_.getVerticesByScore(score, TestUnitDistance, variables).Select(i=>i.ToUnity()).ToList();
    }
}
