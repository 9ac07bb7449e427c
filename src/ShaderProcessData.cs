/*
 * Links a named material to a painter and a float active-frame value.
 */
using UnityEngine;

public struct ShaderProcessData
{
    public string materialName;
    public MaterialPainter Painter;
    public float ActiveFrame;
}
