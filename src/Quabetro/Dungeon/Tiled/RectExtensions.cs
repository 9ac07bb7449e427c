using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
    public static class RectExtensions
    {
        /// <summary>
        /// The ground area (x, z) the object's colliders cover, rounded out to whole tiles; an
        /// object without colliders gives an empty rect at its position.
        /// </summary>
        public static Rect ToRect(this GameObject g)
        {
            var bounds = new Bounds(g.transform.position, Vector3.zero);
            foreach (var c in g.GetComponentsInChildren<Collider>(true))
            {
                if (c.bounds.size != Vector3.zero) bounds.Encapsulate(c.bounds);
            }
            var min = new Vector3Int(Mathf.FloorToInt(bounds.min.x), 0, Mathf.FloorToInt(bounds.min.z));
            var max = new Vector2Int(Mathf.CeilToInt(bounds.max.x), Mathf.CeilToInt(bounds.max.z));
            return new Rect { Position = min, Size = new Vector2Int(max.x - min.x, max.y - min.z) };
        }
    }
}
