/*
 * SubmeshProcess whose generated child is named "IcicleSubMesh"; nothing else changes.
 */
using UnityEngine;

public class IcicleProcess : SubmeshProcess
{
    public override string MeshName => "IcicleSubMesh";
}
