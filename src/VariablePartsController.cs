using System.Collections.Generic;

/// <summary>
/// Exposes a serialized list of part objects through Quabetro.Protocol.IVariable.
/// </summary>
public class VariablePartsController : MonoBehaviourEx, Quabetro.Protocol.IVariable
{
	/// <summary>
	/// field: targets the auto-property's backing field so Unity serializes Parts.
	/// </summary>
	[field: UnityEngine.SerializeField]
	public List<UnityEngine.GameObject> Parts { get; set; }
}
