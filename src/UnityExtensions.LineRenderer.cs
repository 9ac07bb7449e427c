using UnityEngine;

public static partial class UnityExtensions
{
    /// <summary>
    /// The object's LineRenderer (added when missing), for debug lines.
    /// </summary>
    public static LineRenderer AddLineRender(GameObject g) => g.AddComponentSingle<LineRenderer>();
}
