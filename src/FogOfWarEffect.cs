using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The fog-of-war grid: cells of CellSize from Origin on the ground plane, and the explorers
/// (FogOfWarExplorer) that report their position and radius. Explored holds the cells seen so far.
/// </summary>
public class FogOfWarEffect : MonoBehaviour
{
    public Vector3 Origin;
    public float CellSize = 1f;

    static FogOfWarEffect instance_;
    static readonly List<FOWFieldData> fieldData_ = new List<FOWFieldData>();
    static readonly HashSet<(int, int)> explored_ = new HashSet<(int, int)>();

    public static bool IsExplored(FOWMapPos pos) => explored_.Contains((pos.x, pos.y));

    void Awake() => instance_ = this;

    public static FOWMapPos WorldPositionToFOW(Vector3 position)
    {
        var origin = instance_ ? instance_.Origin : Vector3.zero;
        var size = instance_ && instance_.CellSize > 0f ? instance_.CellSize : 1f;
        return new FOWMapPos(Mathf.FloorToInt((position.x - origin.x) / size), Mathf.FloorToInt((position.z - origin.z) / size));
    }

    /// <summary>Registers the explorer's data (once) and marks the cells within its radius explored.</summary>
    public static void UpdateFOWFieldData(FOWFieldData data)
    {
        if (!fieldData_.Contains(data)) fieldData_.Add(data);
        var size = instance_ && instance_.CellSize > 0f ? instance_.CellSize : 1f;
        var center = WorldPositionToFOW(data.position);
        int r = Mathf.CeilToInt(data.radius / size);
        for (int x = -r; x <= r; x++)
            for (int y = -r; y <= r; y++)
                if ((x * x + y * y) * size * size <= data.radius * data.radius) explored_.Add((center.x + x, center.y + y));
    }

    public static void ReleaseFOWFieldData(FOWFieldData data) => fieldData_.Remove(data);
}
