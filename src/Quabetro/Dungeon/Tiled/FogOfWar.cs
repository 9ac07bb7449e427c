/*
 * Builds fog volumes under the GameObject passed to Setup, from one of two sources. When FogData
 * holds boxes, which AddMesh fills from groups of four corner vertices, Setup hides the first
 * MeshRenderer child and clones it once per box. When FogData is null, PointsToMesh reads Points
 * four at a time and asks createBox for an extruded box per group, merging them into one mesh for
 * the FogVolume and DarkVolumeCenterBlock filters. AddMesh also appends to Points, but by then
 * FogData is non-null, so Setup takes the cloning path. Setup then tints any AnimationFogVoid and,
 * for minimap-only fog, releases the Volume-named children.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
    public class FogOfWar : Polygon, IScalable, ISection, IRoomGroup, IUid
    {

        //=================================================
        // プロパティ
        //=================================================
        public override bool CanRotate { get; set; } = false;

        public override bool CanFloating { get; set; } = false;

        public override bool IsSubstance { get; protected set; } = true;

        //=================================================
        // メソッド
        //=================================================
        /// <summary>
        /// Unityプレハブを取得
        /// </summary>
        /// <param name="palette"></param>
        /// <returns></returns>
        public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette = null)
        {
            return (palette.FogOfWar, null);
        }

        /// <summary>
        /// セットアップ
        /// </summary>
        /// <param name="g"></param>
        public override void Setup(GameObject g)
        {
            ((IUid)this).SetupUid();

            // Appends the Id in parentheses, so an object named Fog with Id 3 becomes "Fog (3)".
            g.name += $" ({Id})";

            // マージン
            var margins = Margin?.Split(',')?.Select(v => v.ToFloat());
            // A null Margin leaves margins null, which normalizeMargin_ turns into four zeros.
            normalizeMargin_(ref margins);

            // 手動配置の場合、Pointsにマッピングされたデータを頂点情報と見なす
            if (FogData != null)
            {
                var tag = new string[] { "FogVolume", "DarkVolumeCenterBlock" };
                var mesh = g.GetComponentInChildren<MeshRenderer>();
                // The template is hidden before cloning, so every Instantiate copy starts inactive
                // and is shown only after its scale and position are set; the template itself
                // stays hidden.
                mesh.gameObject.SetActive(false);

                foreach (var d in FogData)
                {
                    var fogVolume = GameObject.Instantiate(mesh.gameObject);
                    fogVolume.transform.SetParent(g.transform);
                    // A negative Width or Depth, which AddMesh keeps when a later corner lies
                    // below the first on that axis, gives a mirrored scale on that axis.
                    fogVolume.transform.localScale = new Vector3(d.Width, d.Height, d.Depth);
                    fogVolume.transform.localPosition = d.Center;
                    fogVolume.SetActive(true);

                    var renderer = fogVolume.GetComponent<MeshRenderer>();
                    // Each clone takes the template's materials so all boxes render with the same
                    // look.
                    renderer.sharedMaterials = mesh.materials;
                }
            }
            else
            {
                // 自動で作成した場合には、これが呼ばれる。
                PointsToMesh(g);
            }

            var fogVoid = g.GetComponentInChildren<AnimationFogVoid>();
            if (fogVoid != null)
            {
                // An unassigned FogColor field is (0,0,0,0), which equals Color.clear, so fog
                // without a set color is drawn black.
                if (FogColor == Color.clear)
                {
                    fogVoid.SetFogColor(Color.black);
                }
                else
                {
                    fogVoid.SetFogColor(FogColor);
                }
            }

            // ミニマップ用のフォグは霧のゲームオブジェクトだけを使う
            if (IsOnlyMiniMapFog)
            {
                // Iterating a Transform yields only its direct children, so deeper descendants are
                // not checked.
                foreach(Transform child in g.transform)
                {
                    // Matching is by substring, so FogVolume, DarkVolumeCenterBlock and any other
                    // name containing Volume are released.
                    if (child.name.Contains("Volume"))
                    {
                        Toybox.Release(child.gameObject);
                    }
                }
            }
        }

        // "Margin"：トープの四隅の座標 (左下, 右下,右上,左上) 
        // 各コーナータイルに対して何マスを探索するか。デフォルトは3,3,3,3
        // 値は、上位の3省略可能で、値が未設定の場合は下位設定が採用される。
        private void normalizeMargin_(ref IEnumerable<float> data)
        {
            if (data == null)
            {
                // A null sequence becomes four zeros.
                data = new float[4];
            }
            else if (data.Count() < 4)
            {
                // Each call appends one zero and recurses until four values exist, e.g. "2,5"
                // becomes 2, 5, 0, 0; five or more values are left as they are.
                data = data.Append(0.0f);
                normalizeMargin_(ref data);
            }
        }

        /// <summary>
        /// 後処理
        /// </summary>
        /// <param name="g"></param>
        public void Apply(GameObject g)
        {
            var scale = new Vector3(Scale.x + 0.75f, 1f, Scale.y + 0.75f);
        }

        /// <summary>
        /// フォグのデータを追加
        /// </summary>
        /// <param name="vertices"></param>
        public void AddMesh(Vector3[] vertices)
        {
            // Created on first use, so repeated calls keep adding boxes to the same list.
            if (FogData == null)
            {
                FogData = new List<fogData>();
            }

            // vertices must hold a multiple of four entries, each group being one quad's corners
            // in perimeter order; a trailing partial group would index past the end of the array.
            for(int i = 0; i < vertices.Count(); i += 4)
            {
                // The center is the mean of the four corners raised by 6, half the fixed height of
                // 12; width runs along x from corner 0 to corner 1 and depth along z from corner 0
                // to corner 2.
                var fogData = new fogData()
                {
                    Center = (vertices[i] + vertices[i + 1] + vertices[i + 2] + vertices[i + 3]) / 4 + new Vector3(0, 6, 0),
                    Height = 12.0f,
                    Width = vertices[i + 1].x - vertices[i].x,
                    Depth = vertices[i + 2].z - vertices[i].z
                };
                // Grows the size by 0.5 while keeping its sign, so 4 becomes 4.5 and -4 becomes
                // -4.5; width and depth must be nonzero, since 1/0 times 0 yields NaN.
                fogData.Width = (1 / Mathf.Abs(fogData.Width)) * 0.5f * fogData.Width + fogData.Width;
                fogData.Depth = (1 / Mathf.Abs(fogData.Depth)) * 0.5f * fogData.Depth + fogData.Depth;
                FogData.Add(fogData);
            }

            // The corners are also kept in Points as (x, z) pairs.
            Points.AddRange(
                vertices.Select(v => new Vector2(v.x, v.z)));
        }

        /// <summary>
        /// ポイントをメッシュに変換する
        /// </summary>
        /// <param name="g"></param>
        private void PointsToMesh(GameObject g) {
                
            var mesh = new Mesh();
            var vertices = new List<Vector3>();
            var triangles = new List<int>();

            // Points.Count / 4 is already integer division; points past the last full group of
            // four are ignored, so 10 points give 2 boxes.
            var size =  Mathf.FloorToInt(Points.Count / 4);
            // Each 2D point is placed on the ground plane as (x, 0, y).
            var temp = Points.Select(v => new Vector3(v.x, 0, v.y)).ToArray();

            for (var i = 0; i < size; i++) {
                var n = i * 4;
                // The running vertex count lets createBox shift its local indices to this box's
                // place in the merged list.
                var box = createBox(temp[n], temp[n + 1], temp[n + 2], temp[n + 3], vertices.Count);
                vertices.AddRange(box.Item1);
                triangles.AddRange(box.Item2);
            }

            // With Unity's default 16-bit index format one mesh holds at most 65535 vertices,
            // which is 2730 boxes of 24 vertices.
            mesh.SetVertices(vertices);
            mesh.SetTriangles(triangles, 0);
            // createBox gives every face its own four vertices, so the recalculated normals are
            // flat per face rather than blended across edges.
            mesh.RecalculateNormals();

            // GetComponentsInChildren skips inactive objects by default, and every matching filter
            // receives the same mesh instance.
            foreach (var m in g.GetComponentsInChildren<MeshFilter>().Where(m => m.gameObject.name == "FogVolume" || m.gameObject.name == "DarkVolumeCenterBlock")) {
                m.mesh = mesh;
            }
        }

        /// <summary>
        /// ボックスを生成する
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <param name="p3"></param>
        /// <param name="p4"></param>
        /// <param name="verticesCount"></param>
        /// <returns></returns>
        private (Vector3[], int[]) createBox(Vector3 p1, Vector3 p2, Vector3 p3, Vector3 p4, int verticesCount) {
            var vertices = new List<Vector3>();
            var triangles = new List<int>();

            // Each box extrudes the quad p1..p4 to 12 units up, using six faces of four vertices
            // each: 24 vertices and 36 indices.
            var h = Vector3.up * 12;

            var p1h = p1 + h;
            var p2h = p2 + h;
            var p3h = p3 + h;
            var p4h = p4 + h;

            vertices.Add(p1h);
            vertices.Add(p2h);
            vertices.Add(p3h);
            vertices.Add(p4h);

            // Triangles (0,1,2) and (3,0,2) split the top along the p1–p3 diagonal, so p1..p4 must
            // run around the quad in order.
            triangles.Add(vertices.Count - 4);
            triangles.Add(vertices.Count - 3);
            triangles.Add(vertices.Count - 2);
            triangles.Add(vertices.Count - 1);
            triangles.Add(vertices.Count - 4);
            triangles.Add(vertices.Count - 2);

            // Bottom corners are set to y = 0 while the top sits 12 above each input point's own
            // y; the points from PointsToMesh all have y = 0.
            var p1y = new Vector3(p1.x, 0, p1.z);
            var p2y = new Vector3(p2.x, 0, p2.z);
            var p3y = new Vector3(p3.x, 0, p3.z);
            var p4y = new Vector3(p4.x, 0, p4.z);

            vertices.Add(p1h);
            vertices.Add(p2h);
            vertices.Add(p1y);
            vertices.Add(p2y);

            // Each side pairs two top and two bottom corners, covered by local indices (1,0,2) and
            // (3,1,2); the sides walk p1 to p2, p2 to p3, p3 to p4 and p4 back to p1.
            triangles.Add(vertices.Count - 3);
            triangles.Add(vertices.Count - 4);
            triangles.Add(vertices.Count - 2);
            triangles.Add(vertices.Count - 1);
            triangles.Add(vertices.Count - 3);
            triangles.Add(vertices.Count - 2);

            vertices.Add(p2h);
            vertices.Add(p3h);
            vertices.Add(p2y);
            vertices.Add(p3y);

            triangles.Add(vertices.Count - 3);
            triangles.Add(vertices.Count - 4);
            triangles.Add(vertices.Count - 2);
            triangles.Add(vertices.Count - 1);
            triangles.Add(vertices.Count - 3);
            triangles.Add(vertices.Count - 2);

            vertices.Add(p3h);
            vertices.Add(p4h);
            vertices.Add(p3y);
            vertices.Add(p4y);

            triangles.Add(vertices.Count - 3);
            triangles.Add(vertices.Count - 4);
            triangles.Add(vertices.Count - 2);
            triangles.Add(vertices.Count - 1);
            triangles.Add(vertices.Count - 3);
            triangles.Add(vertices.Count - 2);


            vertices.Add(p4h);
            vertices.Add(p1h);
            vertices.Add(p4y);
            vertices.Add(p1y);

            triangles.Add(vertices.Count - 3);
            triangles.Add(vertices.Count - 4);
            triangles.Add(vertices.Count - 2);
            triangles.Add(vertices.Count - 1);
            triangles.Add(vertices.Count - 3);
            triangles.Add(vertices.Count - 2);

            vertices.Add(p1y);
            vertices.Add(p2y);
            vertices.Add(p3y);
            vertices.Add(p4y);

            // The bottom uses (2,1,0) and (2,0,3), the reverse winding of the top, so it faces the
            // opposite way.
            triangles.Add(vertices.Count - 2);
            triangles.Add(vertices.Count - 3);
            triangles.Add(vertices.Count - 4);
            triangles.Add(vertices.Count - 2);
            triangles.Add(vertices.Count - 4);
            triangles.Add(vertices.Count - 1);

            // Indices are shifted by verticesCount: for the second box verticesCount is 24, so
            // local index 0 becomes 24.
            return (vertices.ToArray(), triangles.Select(v => v + verticesCount).ToArray());
        }

        //=================================================
        // フィールド
        //=================================================

        #region マップエディター配置データ
        /// <summary>
        /// マージン
        /// </summary>
        public string Margin;

        public Color FogColor;

        public bool IsLocked;

        /// <summary>
        /// Null means Setup builds the fog from Points instead of cloning boxes.
        /// </summary>
        public List<fogData> FogData;
        #endregion


        //=================================================
        // UID管理系

        /// <summary>
        /// カウンター
        /// </summary>
        public static int UidCounter { get; set; } = 0;

        /// <summary>
        /// ユニークID
        /// </summary>
        public int Uid { get; set; }
        //=================================================

        public int RoomGroupId() => Id;

        /// <summary>
        /// When set, Setup releases the Volume-named children after building them.
        /// </summary>
        public bool IsOnlyMiniMapFog { get; set; } = false;

        /// <summary>
        /// One fog box: Center is its middle, Width runs along x, Height along y and Depth along z,
        /// matching how Setup scales each clone.
        /// </summary>
        public class fogData
        {
            public Vector3 Center;

            public float Height;

            public float Width;

            public float Depth;

            public List<Vector2Int> GetPoints()
            {
                // Corners come in perimeter order (-x,-z), (+x,-z), (+x,+z), (-x,+z); Center
                // (4,6,2) with Width 2 and Depth 4 gives x from 3 to 5 and z from 0 to 4 before
                // ToVector2Int.
                return new List<Vector2Int>
                {
                    (Center + new Vector3(-Width / 2, 0, -Depth / 2)).ToVector2Int(),
                    (Center + new Vector3(Width / 2, 0, -Depth / 2)).ToVector2Int(),
                    (Center + new Vector3(Width / 2, 0, Depth / 2)).ToVector2Int(),
                    (Center + new Vector3(-Width / 2, 0, Depth / 2)).ToVector2Int()
                };
            }
        }
    }

}
