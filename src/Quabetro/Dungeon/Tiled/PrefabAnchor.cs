/*
 * Places a prefab known only by an addressable path and shifts it so that its single Anchor child
 * lines up with the tile. Validate requires Address to be set. UnityPrefab returns no prefab
 * object and hands Address back as the path to load. Setup then runs on the instantiated
 * GameObject. When the instance carries a SimpleMap, Setup also strips its map-level components,
 * destroys its placement figures and most fixed figures, and static-batches its static meshes
 * under the root.
 */
using System;
using System.Linq;
using System.Security.Policy;
using Quabetro.Dungeon.Tiled;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
    public class PrefabAnchor : Object, IAddress
    {
        public string Address { get; set; }

        public override bool Validate(IValidatable.Reference reference = null)
        {
            // An empty or null address cannot be loaded, so validation fails with an exception
            // rather than returning false.
            if (Address.IsNullOrEmpty())
            {
                throw new Exception((Game.Marker.D($"{nameof(Address)} が指定されていません.\n{this}")).Text);
            }

            return true;
        }

        public override Quaternion UnityRotate()
        {
            // Only the yaw offset is applied, so the rotation is about the Y axis alone.
            return Quaternion.Euler(0f, RotateOffset, 0f);
        }

        public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette)
        {
            // 解決処理を呼び出す場合、ここで解決すると依存が生まれるので、
            // 開始時に一度だけ解決を行うとよい。
            return (null, Address);
        }

        public override void Setup(GameObject g)
        {
            // Inactive children are included, so a disabled Anchor still counts; exactly one is
            // required, and zero or several throw.
            var anchors = g.GetComponentsInChildren<Anchor>(true);
            switch (anchors.Count())
            {
                case 1:
                    break;
                case 0:
                    throw new Exception((Game.Marker.D($"[{g.name}] prefab の中に Anchor が存在しないため、座標合わせができません.\n Anchor オブジェクトの中に配置してください.")).Text);
                default:
                    throw new Exception((Game.Marker.D($"[{g.name}] prefab の中に Anchor が複数見つかったため、座標合わせができません.\n Anchor  をひとつにしてください.")).Text);
            }

            // The anchor's local offset is rotated into world space first, e.g. local (1,0,0)
            // under a 90° yaw becomes (0,0,-1), so the root moves by (0,0,1) plus (-0.5,0,-0.5),
            // giving (-0.5,0,0.5).
            var a = g.transform.rotation * anchors.FirstOrDefault().transform.localPosition;
            g.transform.position += -a + new Vector3(-0.5f, 0f, -0.5f);

            var simpleMap = g.GetComponent<SimpleMap>();
            if (false == simpleMap.IsNull())
            {
                // DestroyImmediate removes these map-level components within this call, before the
                // figure markers are destroyed and the meshes are batched below.
                g.GetComponent<SimpleMap>().DestroyImmediate();
                g.GetComponent<MapObjectGenerator>().DestroyImmediate();
                g.GetComponent<Quabetro.CameraSystem.CameraFogAndVolumeChangeSender>().DestroyImmediate();

                // 内に配置物があるシチュエーションをしようした場合は、それを削除する。
                foreach (var v in g.GetComponentsInChildren<PlacementFigureMarker>())
                {
                    v.gameObject.Destroy();
                }
                // A fixed figure is kept only when its template is a magic stone or a pillar;
                // every other one is destroyed.
                foreach (var v in g.GetComponentsInChildren<FixedFigureMarker>().Where(v => false == v.FigureTemplateId.IsMagicStone() && false == v.FigureTemplateId.IsPillar()))
                {
                    v.gameObject.Destroy();
                }


                // Only renderers on GameObjects flagged static are collected, and g is passed as
                // the batching root.
                var componentsInChildren = g.GetComponentsInChildren<MeshRenderer>().
                    Where(v => v.gameObject.isStatic).Select(v => v.gameObject).ToArray();

                StaticBatchingUtility.Combine(componentsInChildren, g);
            }
        }
    }
}
