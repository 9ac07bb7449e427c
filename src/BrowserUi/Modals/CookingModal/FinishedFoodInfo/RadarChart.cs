/*
 * Draws a filled radar chart as a UI graphic with one vertex per value. Each vertex sits at
 * radius_ times its value from the local origin. The first lies at startDegree_ and the rest are
 * spaced evenly counterclockwise. OnPopulateMesh recomputes the vertex positions and emits one
 * quad per side, joining the origin to two neighboring vertices. SetValues and AsyncSetValues
 * change the values and mark the graphic dirty so the mesh is built again. A CanvasGroup added in
 * Awake controls visibility through its alpha.
 */
using Cysharp.Threading.Tasks;
using System.Linq;
using Common.MultiAttributeValue;
using NaughtyAttributes;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

namespace BrowserUi.Modals.CookingModal.FinishedFoodInfo
{
    /// <summary>
    /// グラフ表示用
    /// </summary>
    [ExecuteAlways]
    public class RadarChart : MaskableGraphic
    {
        /// <summary>
        /// 頂点と原点距離
        /// </summary>
        [Label("頂点と原点距離")]
        [SerializeField, MinValue(0)] private float radius_ = 100;

        /// <summary>
        /// 一番初めの角度
        /// </summary>
        public float StartDegree
        {
            get { return startDegree_; }
            // Clamped to the same -180 to 180 range as the inspector field.
            set { startDegree_ = Mathf.Clamp(value, -180, 180); }
        }

        /// <summary>
        /// 最低の辺数
        /// </summary>
        private readonly int  minSideCount_ = 3;

        /// <summary>
        /// デフォルトの値
        /// </summary>
        private readonly float defaultVerticesValue_ = 1;
        
        /// <summary>
        /// 辺数
        /// </summary>
        public int SideCount
        {
            get { return valueList_.Count; }
            set
            {
                // Never fewer than minSideCount_ sides; for example, asking for 1 gives 3.
                int newValue = Mathf.Max(value, minSideCount_);
                if (newValue == valueList_.Count)
                    return;

                int diff = Mathf.Abs(newValue - valueList_.Count);
                if (newValue > valueList_.Count)
                {
                    for (int i = 0; i < diff; i++)
                    {
                        // Growing appends defaultVerticesValue_ (1), so new vertices sit at full
                        // radius.
                        valueList_.Add(defaultVerticesValue_);
                    }
                }
                else if (newValue < valueList_.Count)
                {
                    // Shrinking removes from the end; for example, going from 6 to 4 removes
                    // indices 4 and 5.
                    int indexFrom = valueList_.Count - diff;
                    valueList_.RemoveRange(indexFrom, diff);
                }
            }
        }
        
        /// <summary>
        /// 頂点の値
        /// </summary>
        [Label("頂点の値")]
        [SerializeField, Min(0)] private List<float> valueList_ = new(3) { 1f, 1f, 1f };
        /// <summary>
        /// 頂点の位置のキャッシュ
        /// </summary>
        private List<Vector2> verticesPositionCache_ = new();
        
        /// <summary>
        /// グループ
        /// </summary>
        private CanvasGroup canvasGroup_;

        /// <summary>
        /// 値セットのキャンセル用
        /// </summary>
        private CancellationTokenSource asyncSetValueCancel_;

        public bool IsDiff(RadarChart otherChart)
        {
            // Charts with different side counts always count as different.
            if (valueList_.Count() != otherChart.valueList_.Count())
            {
                return true;
            }

            for (int i = 0; i < valueList_.Count; i++)
            {
                // Values within 0.01 of each other count as equal; for example, 0.50 and 0.505 do
                // not differ.
                if (Mathf.Abs(valueList_[i] - otherChart.valueList_[i]) > 0.01f)
                {
                    return true;
                }
            }
            return false;
        }

        protected override void Awake()
        {
            // SetVisible relies on this CanvasGroup, so it needs Awake to have run first.
            canvasGroup_ = gameObject.AddComponentSingle<CanvasGroup>();
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            Rebuild(CanvasUpdate.PreRender);
        }

        /// <summary>
        /// 表示非表示
        /// </summary>
        /// <param name="visible"></param>
        public void SetVisible(bool visible)
        {
            // Only the alpha changes; the mesh keeps updating while it is hidden.
            canvasGroup_.alpha = visible ? 1 : 0;
        }
        
        /// <summary>
        /// 値のセット
        /// </summary>
        /// <param name="verticesValues">頂点の値</param>
        public void SetValues(List<float> verticesValues)
        {
            // Cancels the token of a running AsyncSetValues so that its fades are told to stop
            // before these values are written.
            asyncSetValueCancel_?.Cancel();
            // The side count stays SideCount: extra inputs are ignored and missing ones become 0.
            // Example: 3 sides given [0.5] become [0.5, 0, 0].
            for (int i = 0; i < valueList_.Count; i++)
            {
                if(i < verticesValues.Count)
                {
                    valueList_[i] = verticesValues[i];
                    continue;
                }
                valueList_[i] = 0;
            }
            // Marks layout, vertices and material dirty, so OnPopulateMesh runs again.
            SetAllDirty();
        }
        
        /// <summary>
        /// 非同期で値のセット
        /// </summary>
        /// <param name="verticesValues">頂点の値</param>
        /// <param name="time">フェードに使う時間</param>
        public async UniTask AsyncSetValues(List<float> verticesValues, ICommonTime time)
        {
            asyncSetValueCancel_?.Cancel();
            // Linked to the destroy token, so the fades also cancel when the GameObject is
            // destroyed. A later SetValues or AsyncSetValues cancels this source.
            asyncSetValueCancel_ = CancellationTokenSource.CreateLinkedTokenSource(gameObject.GetCancellationTokenOnDestroy());
            
            var allTask = new List<UniTask>();
            for (int i = 0; i < valueList_.Count; i++)
            {
                // A per-iteration copy, so each callback writes its own vertex rather than the
                // final value of i.
                var index = i;
                // Missing goals fade to 0, the same as SetValues.
                var goalValue = i < verticesValues.Count ? verticesValues[index] : 0;
                // Each vertex fades with Mathf.Lerp from its current value. Every step writes the
                // value and marks the mesh dirty.
                allTask.Add(time.Fade(asyncSetValueCancel_.Token, valueList_[index], goalValue,
                (newValue) =>{
                    valueList_[index] = newValue;
                    SetAllDirty();
                },Mathf.Lerp));
            }

            // Finishes when all the vertex fades have finished.
            await UniTask.WhenAll(allTask);
        }
        
        /// <summary>
        /// 辺数の不足を補う
        /// </summary>
        private void checkSideCount()
        {
            if (valueList_.Count < minSideCount_)
            {
                // Pads with values of 1 up to minSideCount_; for example, 1 value gets two more
                // appended.
                var diff = minSideCount_ - valueList_.Count;
                for (int i = 0; i < diff; i++)
                {
                    valueList_.Add(defaultVerticesValue_);
                }
            }
        }

        /// <summary>
        /// RadarChart mesh のデータ
        /// </summary>
        private struct MeshInfo
        {
            public Vector2[] Uv;
            public Vector2[] Pos;

            /// <summary>
            /// Builds 4 vertices from Pos and Uv in index order, so both arrays need at least 4
            /// entries.
            /// </summary>
            public UIVertex[] GetUiVertex(Color color)
            {
                var vData = new UIVertex[4];
                for (int i = 0; i < 4; i++)
                {
                    UIVertex v = UIVertex.simpleVert;
                    v.color = color;
                    v.position = Pos[i];
                    v.uv0 = Uv[i];
                    vData[i] = v;
                }
                return vData;
            }

        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
            
            // Pos[0] and Pos[3] stay at the origin, so each quad is the triangle origin, vertex i,
            // next vertex. The UVs map the quad's corners to the texture's unit square.
            var mesh = new MeshInfo
            {
                Pos = new[]
                {
                    Vector2.zero,
                    Vector2.zero,
                    Vector2.zero,
                    Vector2.zero
                },
                Uv = new[]
                {
                    Vector2.up,
                    Vector2.one,
                    Vector2.right,
                    Vector2.zero
                }
            };

            // Must run before the loop, which reads the cached positions for the current values.
            calculateVerticesPoint();

            for (int i = 0; i < SideCount; i++)
            {
                mesh.Pos[1] = verticesPositionCache_[i];
                // The last side wraps to vertex 0 to close the polygon; for example, with 5 sides,
                // i = 4 joins vertices 4 and 0.
                mesh.Pos[2] = i == (SideCount - 1) ? verticesPositionCache_[0] : verticesPositionCache_[i+1];
                
                // Every quad uses the graphic's single color.
                vh.AddUIVertexQuad(mesh.GetUiVertex(color));
            }
        }

        /// <summary>
        /// 各頂点の位置を 原点との距離情報から出す
        /// </summary>
        private void calculateVerticesPoint()
        {
            // Example: 4 sides and startDegree_ 90 place vertices at 90, 180, 270 and 360 degrees,
            // so the first points straight up.
            float baseAngle = 360f / SideCount;
            float nowAngle = startDegree_;
            
            for (int i = 0; i < SideCount; i++)
            {
                float radian = nowAngle * Mathf.Deg2Rad;
                
                float newX = radius_ * valueList_[i] * Mathf.Cos(radian);
                // Example: radius_ 100, value 0.5 and angle 90 give (0, 50).
                float newY = radius_ * valueList_[i] * Mathf.Sin(radian);

                // The cache grows to SideCount but never shrinks; leftover entries past SideCount
                // are not read.
                if (i >= verticesPositionCache_.Count)
                {
                    verticesPositionCache_.Add(new Vector2(newX, newY));
                    nowAngle += baseAngle;
                    continue;
                }
                
                Vector2 newPos = verticesPositionCache_[i];
                newPos.x = newX;
                newPos.y = newY;
                verticesPositionCache_[i] = newPos;
                
                nowAngle += baseAngle;
            }
            
        }
        

        /// <summary>
        /// 初めの角度(右が0,反時計回りが+)
        /// </summary>
        [Label("初めの角度(右が0,反時計回りが+)")]
        [SerializeField, Range(-180, 180)] private float startDegree_;
    }
}
