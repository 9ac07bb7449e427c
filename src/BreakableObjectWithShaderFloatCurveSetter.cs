/// <summary>
/// Breakable-object staging step whose Process only enables the assigned ShaderFloatCurveSetter
/// component when the break runs; InitBeforeProcess ignores the contact data.
/// </summary>
public class BreakableObjectWithShaderFloatCurveSetter : BreakableObjectStaging
{
    // ShaderFloatCurveSetter 設定
    [NaughtyAttributes.LabelAttribute("ShaderFloatCurveSetter 設定")]
    [UnityEngine.SerializeField]
    [NaughtyAttributes.RequiredAttribute]
    private ShaderFloatCurveSetter shaderFloatCurveSetter_;

    public override void InitBeforeProcess(UnityEngine.Vector3 contactPosition, UnityEngine.Vector3 forceDirection, BreakableObject.BrokenType brokenType) { }

    public override void Process() { shaderFloatCurveSetter_.enabled = true; }
}
