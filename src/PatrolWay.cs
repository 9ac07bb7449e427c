/*
 * Holds a named, ordered list of patrol point transforms; SetPoint appends one by rebuilding the
 * array and treats a null array as empty, while SetPoints replaces the whole list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PatrolWay : MonoBehaviour
{
	[HideInInspector]
	public string Name => gameObject.name;

	public Transform[] PatrolPoints;

	public void SetPoint(Transform point)
	{
		var patrolPointList = new List<Transform>();

		if (PatrolPoints != null && 0 < PatrolPoints.Length)
		{
			patrolPointList.AddRange(PatrolPoints);
		}
		patrolPointList.Add(point);

		PatrolPoints = patrolPointList.ToArray();
	}

	public void SetPoints(IEnumerable<Transform> points)
	{
		PatrolPoints = points.ToArray();
	}
}
