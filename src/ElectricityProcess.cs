/*
 * Sub-mesh step that builds an "ElectricitySubMesh" child and attaches the skinned-mesh updater to
 * it. It skips generated sub-mesh renderers and, unlike the buff steps, has no material fallback.
 */
using UnityEngine;

public class ElectricityProcess : SubmeshProcess
{
    public override string MeshName => "ElectricitySubMesh";
    public override GameObject AddProcess(Material material, Renderer renderer, ShaderProcessData data)
    {
        if (renderer.gameObject.name.Contains("SubMesh"))
        {
            return null;
        }

        GameObject subMesh = base.AddProcess(material, renderer, data);
        MakeUpdateWithSkinnedMesh(subMesh, material, renderer, data);

        return subMesh;
    }
}
