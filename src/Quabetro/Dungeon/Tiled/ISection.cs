/*
 * Section with a settable world position and a settable integer 2D scale.
 */
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
    public interface ISection
    {
        Vector3 Position { get; set; }

        Vector2Int Scale { get; set; }
    }
}
