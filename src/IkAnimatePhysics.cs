/*
 * Disables this object's enabled IK component and solves it in LateUpdate instead, only when a
 * FixedUpdate has run since the last solve.
 */
using UnityEngine;
using RootMotion.FinalIK;

/// <summary>
/// PuppetMasterの挙動を物理に近い動きにするスクリプト
/// </summary>
public class IkAnimatePhysics : MonoBehaviour
{
	IK	ik_;

	bool updateFrame_;

	// Use this for initialization
	void Start ()
	{
		ik_ = GetComponent<IK>();

		if ( ik_ && ik_.enabled )
		{
			ik_.Disable();
		}
		else
		{
			ik_ = null;
		}
	}

	void FixedUpdate ()
	{
		updateFrame_ = true;
	}

	void LateUpdate ()
	{
		if ( updateFrame_ && ik_ )
		{
			updateFrame_ = false;

			ik_.GetIKSolver ().Update ();
		}
	}
}
