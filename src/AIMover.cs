/*
 * Each physics step, this moves an object toward a target GameObject using the RichAI and
 * RVOController pathfinding components. With originMove set, RichAI moves and turns the object
 * itself. Otherwise RichAI only plans: the script sets the Rigidbody velocity from the next path
 * point blended with the RVO velocity, then teleports the agent to the body so both stay in step.
 * Gizmos draw the remaining path and copy it into pathss.
 */
using Pathfinding;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Pathfinding.RVO;

public class AIMover : MonoBehaviour {
	public GameObject target;

	RichAI agent;

	public bool originMove = true;

	public bool showRemainingPath = true;
	public bool IsUseBulePaths = true;

	public float maxSpeed = 0.03f;

	public List<Vector3> pathss = new List<Vector3>();

	Rigidbody rig;
	RVOController rvoController;

	void Start () {
		agent = GetComponent<RichAI>();
		rig = GetComponent<Rigidbody>();
		rvoController = GetComponent<RVOController>();
	}

	void FixedUpdate () {
		// The destination is refreshed every physics step, so a moving target is followed; target
		// must be assigned.
		agent.destination = target.transform.position;
		// Debug rays stacked at heights 0.5, 1, 1.5 and 2: desired velocity cyan, actual velocity
		// magenta, RVO target point blue, RVO velocity yellow.
		Debug.DrawLine(transform.position + Vector3.up * 0.5f, transform.position + Vector3.up * 0.5f + agent.desiredVelocity.normalized, Color.cyan);
		Debug.DrawLine(transform.position + Vector3.up, transform.position + Vector3.up + agent.velocity.normalized, Color.magenta);

		// The RVO target point is 2D, so its x and y become world x and z, with the object's own
		// height as y.
		Debug.DrawLine(transform.position + Vector3.up * 1.5f, transform.position + Vector3.up * 1.5f + (new Vector3(rvoController.rvoAgent.CalculatedTargetPoint.normalized.x, transform.position.y, rvoController.rvoAgent.CalculatedTargetPoint.normalized.y) - transform.position).normalized, Color.blue);
		Debug.DrawLine(transform.position + Vector3.up * 2, transform.position + Vector3.up * 2 + rvoController.velocity.normalized, Color.yellow);
		if (originMove) {
			agent.updatePosition = true;
			agent.updateRotation = true;
			agent.canMove = true;
		}
		else {
			// RichAI keeps planning because canMove stays true, but it no longer writes position
			// or rotation; the Rigidbody moves the object.
			agent.updatePosition = false;
			agent.updateRotation = false;
			agent.canMove = true;
			agent.maxSpeed = maxSpeed;

			List<Vector3> path = new List<Vector3>();
			if(IsUseBulePaths == true) {
				path = agent.NextCorners;
				// Both directions are normalized, summed, renormalized and scaled to 3; for
				// example, a corner along +x and an RVO velocity along +z give about (2.12, 0,
				// 2.12).
				rig.velocity = ((path[0] - transform.position).normalized + rvoController.velocity.normalized).normalized * 3;
				// Moves RichAI's internal position to where the body actually is without clearing
				// the path, so the next corners start from there.
				agent.Teleport(transform.position, false);
			}
            else {
				agent.GetRemainingPath(path, out bool stale);

				// GetRemainingPath puts the current position first, so index 1 is the next point
				// to head for.
				rig.velocity = ((path[1] - transform.position).normalized + rvoController.velocity.normalized).normalized * 3;
				agent.Teleport(transform.position, false);
			}
		}
	}

	public void OnDrawGizmos() {
		// Limited to play mode because agent is only assigned in Start.
		if (Application.isPlaying && showRemainingPath && agent.enabled) {
			var buf = new List<Vector3>();
			if(IsUseBulePaths == true) {
				buf = agent.NextCorners;
				var origin = transform.position;
				for(var i = 0; i < buf.Count; i++) {
					var pos = buf[i];
					Gizmos.color = Color.red;
					Gizmos.DrawWireSphere(pos, 0.1f);
					Gizmos.DrawLine(origin, pos);
					origin = buf[i];
				}
            }
            else {
				agent.GetRemainingPath(buf, out bool stale);

				var origin = transform.position;
				// Starts at 1 because buf[0] is the agent's own position.
				for (var i = 1; i < buf.Count; i++) {
					var pos = buf[i];
					Gizmos.color = Color.red;
					Gizmos.DrawWireSphere(pos, 0.1f);
					Gizmos.DrawLine(origin, pos);
					origin = buf[i];
				}
			}

			// Keeps a copy of the drawn points in the public list so they can be inspected.
			pathss = buf.ToList();
		}
	}
}
