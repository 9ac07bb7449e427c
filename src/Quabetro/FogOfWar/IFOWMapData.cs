/*
 * Generates grid data from a start position, rotation offset, size, step, height range and layer
 * mask. It then exposes each cell as a bool by two indices and reports whether the data was
 * pregenerated.
 */
using UnityEngine;

namespace Quabetro.FogOfWar {
public interface IFOWMapData
{
    void GenerateMapData(
        Vector3 beginPos,
        Vector3 rotationOffset,
        float xSize,
        float zSize,
        float deltax,
        float deltay,
        float heightRange,
        LayerMask layerMask,
        bool log);

    bool this[int i, int j] { get; }
    
    bool IsPregeneration { get; }
}
}
