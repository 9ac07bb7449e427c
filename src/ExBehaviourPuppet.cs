/*
 * Public handlers for balance and get-up events only log their own names. When the serialized flag
 * is set, Start also rewrites every group override of the BehaviourPuppet on this object once,
 * raising collision resistance and knock-out distance.
 */
using UnityEngine;
using RootMotion.Dynamics;

// BehaviourPuppetから自分で拡張させるためのスクリプト.
[AddComponentMenu("【BehaviourPuppetのEvent受け取り処理】")]
public class ExBehaviourPuppet : MonoBehaviour
{

	BehaviourPuppet puppet;
	[SerializeField]
	bool cantKnockdownFlag;
	[SerializeField]
	PuppetMaster puppetMaster;

	// Use this for initialization
	void Start ()
	{
		puppet = GetComponent<BehaviourPuppet>();

		// The values are applied once, at Start: both unpin factors become 0.5, collision
		// resistance 1000 and knock-out distance 10 for every group override. Changing the flag
		// later has no effect.
		if ( cantKnockdownFlag )
		{
			for ( int i = 0; i < puppet.groupOverrides.Length; i++ )
			{
				puppet.groupOverrides[i].props.unpinParents				= 0.5f;
				puppet.groupOverrides[i].props.unpinChildren			= 0.5f;
				puppet.groupOverrides[i].props.collisionResistance		= 1000;
				puppet.groupOverrides[i].props.knockOutDistance			= 10;
			}
		}
	}

	// Update is called once per frame
	void Update ()
	{
	}

	public void GetUpProne() {
        Debug.Log("GetUpProne");
    }

    public void GetUpSupine() {
        Debug.Log("GetUpSupine");
    }

    public void LoseBalance() {
        Debug.Log("LoseBalance");
        
        if ( puppetMaster )
        {
        }
    }

    public void LoseBalanceFromPuppet() {
        Debug.Log("LoseBalance From Puppet");
    }

    public void LoseBalanceFromGetUp()
	{
        Debug.Log("LoseBalance From GetUp");
    }

    public void RegainBalance() {
        Debug.Log("RegainBalance");
        
        if ( puppetMaster )
        {
        }
    }
}
