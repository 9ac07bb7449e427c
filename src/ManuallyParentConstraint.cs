/*
 * When the setting flag is on, takes over this object's ParentConstraint: after each solve of the
 * parent's GrounderFBBIK, it copies the first constraint source's position and rotation onto this
 * transform.
 */
using UnityEngine;
using UnityEngine.Animations;
using RootMotion.FinalIK;

/// <summary>
/// ダイナミック時のHips位置のくるいを元に戻す
/// </summary>
public class ManuallyParentConstraint : MonoBehaviour
{
	private Transform targetTransform_;

	void Start ()
	{
		if (!QuabetroSetting.HackManuallyParentConstraint)
		{
			enabled = false;
			return;
		}

		var constraint = GetComponent<ParentConstraint>();
		if (constraint == null || constraint.sourceCount == 0)
		{
			enabled = false;
			return;
		}
		targetTransform_ = constraint.GetSource(0).sourceTransform;

		var grounderFBBIK = transform.parent.GetComponent<GrounderFBBIK>();
		if (grounderFBBIK == null || !grounderFBBIK.enabled)
		{
			enabled = false;
			return;
		}
		grounderFBBIK.OnPostIK += OnPostIK;

		// The constraint is disabled only after every check passes, so any early exit leaves it in
		// charge.
		constraint.enabled = false;
	}

	void OnPostIK()
    {
		transform.position = targetTransform_.position;
		transform.rotation = targetTransform_.rotation;
    }
}
