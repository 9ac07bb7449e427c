/*
 * Marks a spot where a theme item's props are spawned as children. After spawning,
 * AdjustChildWithParent cancels the Parent's scale on the marker. It can also scatter each child
 * across an area taken from a box collider's scale or a mesh's bounds. Each child may then be
 * snapped down onto colliders in the item's SnapLayer.
 */
using UnityEngine;

namespace Quabetro.Dungeon.Theme.Item
{
    public class DungeonThemeMarker : MonoBehaviour
    {
        [Header("利用するテーマデータ")] public DungeonThemeItem ThemeItem;

        [Header("生成範囲の親")] public Transform Parent;

        [Header("生成範囲")] public BoxCollider RandomPlaceArea;

        [Header("Meshの範囲は生成範囲として使う")]
        public MeshFilter ObjectMeshBounds;

        [Header("抽選数（デフォルトは-1）")]
        [Tooltip("ここを設定するとテーマデータにある抽選回数をやめる")]
        public int CustomPickPropAmount = -1;

        [Header("親のサイズから妥当なサイズに変更する")] public bool AutoAdjustByParent = false;

        [Header("親オブジェクトの平面範囲内に飾りものをランダム生成する")]
        public bool RandomPlaceAfterAdjust = false;

        public void AdjustChildWithParent()
        {
            if (Parent == null)
                return;
            Vector3 parentScale = Parent.localScale;
            // Inverse of the parent scale, so children keep their own size: parent (2,1,4) gives
            // marker scale (0.5,1,0.25).
            transform.localScale = new Vector3(1.0f / parentScale.x, 1.0f / parentScale.y, 1.0f / parentScale.z);
            if (RandomPlaceAfterAdjust && (RandomPlaceArea != null || ObjectMeshBounds != null))
            {
                Vector3 parentAreaVec = Vector3.one;
                if (RandomPlaceArea != null)
                {
                    parentAreaVec = RandomPlaceArea.transform.localScale;
                }

                // When both sources are set, the mesh bounds win, since they are read last.
                if (ObjectMeshBounds != null)
                {
                    parentAreaVec = ObjectMeshBounds.sharedMesh.bounds.size;
                }

                foreach (Transform props in transform)
                {
                    // Half-extent of the area on x and z; for example, parent x scale 2 and area x
                    // size 3 give 3, so x is drawn from -3 to 3.
                    Vector3 randomPlaceAreaSize = new Vector3((parentScale.x / 2) * parentAreaVec.x, 0,
                        (parentScale.z / 2) * parentAreaVec.z);

                    MeshFilter childMesh = props.GetComponentInChildren<MeshFilter>();
                    // With AutoAdjustByParent the child's mesh extents shrink the range so it
                    // stays inside: an extent of 0.5 narrows -3..3 to -2.5..2.5; a MeshFilter must
                    // then exist on the child or below it.
                    Vector3 childBounds = AutoAdjustByParent ? childMesh.sharedMesh.bounds.extents : Vector3.zero;
                    if (!AutoAdjustByParent)
                    {
                        childBounds = Vector3.zero;
                    }

                    Vector3 localPos = props.localPosition;
                    float x = 0;
                    float z = 0;

                    if (Application.isPlaying)
                    {
                        x = Randomizer.RandomRange(-randomPlaceAreaSize.x + childBounds.x,
                            randomPlaceAreaSize.x - childBounds.x);
                        z = Randomizer.RandomRange(-randomPlaceAreaSize.z + childBounds.z,
                            randomPlaceAreaSize.z - childBounds.z);
                    }
                    else
                    {
                        x = UnityEngine.Random.Range(-randomPlaceAreaSize.x + childBounds.x,
                            randomPlaceAreaSize.x - childBounds.x);
                        z = UnityEngine.Random.Range(-randomPlaceAreaSize.z + childBounds.z,
                            randomPlaceAreaSize.z - childBounds.z);
                    }

                    // The random x and z become offsets from the child's previous local position,
                    // which is also handed to the snap step.
                    props.localPosition = new Vector3(x, props.localPosition.y, z);
                    props.localPosition += localPos;
                    checkIsNeedSnapWithGound(props, localPos);
                }
            }
        }


        void checkIsNeedSnapWithGound(Transform target, Vector3 oldPosition)
        {
            // ThemeItem is non-null here when called from RandomCreateTargetThemeItemProp, which
            // returns early otherwise.
            if (!ThemeItem.Item.SnapToLayer)
            {
                return;
            }

            // Casts along the target's local down axis with unlimited range, hitting only
            // SnapLayer layers.
            if (Physics.Raycast(target.position, target.TransformDirection(Vector3.down), out var hit,
                    Mathf.Infinity, ThemeItem.Item.SnapLayer))
            {
                // The hit point plus the child's pre-scatter local position becomes its world
                // position; reflecting pos on its own direction yields -pos, which is then used as
                // Euler angles.
                Vector3 pos = target.position - hit.point;
                target.position = hit.point + oldPosition;
                target.rotation = Quaternion.Euler(Vector3.Reflect(pos, pos.normalized));
            }
        }

        void OnDrawGizmosSelected()
        {
            // Draws a small translucent blue sphere at the marker while it is selected in the
            // editor.
            Gizmos.color = new Color(0, 0, 1, 0.3f);
            Gizmos.DrawSphere(transform.position, 0.1f);
        }
    }
}
