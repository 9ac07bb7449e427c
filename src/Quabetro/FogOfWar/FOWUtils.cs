using UnityEngine;

namespace Quabetro.FogOfWar
{
    /// <summary>
    /// Samples the obstacle grid of the fog of war. SetMap gives the pivot and rotation of the grid; a cell
    /// (x, z) has its centre at beginPos + ((x + 0.5) dx, 0, (z + 0.5) dz), turned about the pivot, and is an
    /// obstacle when something of the layer mask lies within heightRange above it.
    /// </summary>
    public static class FOWUtils
    {
        static Vector3 pivot_;
        static Quaternion rotation_ = Quaternion.identity;

        public static void SetMap(Vector3 beginPos, Vector3 rotationOffset)
        {
            pivot_ = beginPos;
            rotation_ = Quaternion.Euler(rotationOffset);
        }

        public static bool IsObstacle(Vector3 beginPos, float dx, float dz, float heightRange, Vector3Int cell, LayerMask mask, bool log)
        {
            var p = beginPos + new Vector3((cell.x + 0.5f) * dx, 0f, (cell.z + 0.5f) * dz);
            p = pivot_ + rotation_ * (p - pivot_);
            var hit = Physics.Raycast(p + Vector3.up * heightRange, Vector3.down, heightRange, mask);
            if (log && hit) Debug.Log($"[FOW] obstacle at {cell} ({p})");
            return hit;
        }
    }
}
