using UnityEngine;

/// <summary>
/// UTAGEで作成したプレハブの対策
/// </summary>
public class UtageDelete : MonoBehaviour
{
	void Start ()
	{
		// Removes its own GameObject in the first frame it runs, so this object never outlives its
		// Start.
		Destroy(gameObject);
	}
}
