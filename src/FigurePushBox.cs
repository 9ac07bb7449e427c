using System.Collections.Generic;
using System.Linq;
using System;
using RenriRia;
using UnityEngine;

public class FigurePushBox : FigureCommandResponseHandler
{
	/// <summary>
	/// Hurt-box colliders gathered once in afterInit from objects under the root tagged "HurtBox".
	/// RegisterCollider reads their bounds to size the push box, so hurt boxes added or enabled
	/// later are never picked up.
	/// </summary>
	private Collider[] hurtBoxColliders_;

	/// <summary>
	/// Collider on the "[Body]PushBox" child. While it is null or disabled, every query below
	/// returns its empty result.
	/// </summary>
	private Collider pushBoxCollider_;

	private const string HurtBoxName = "Root";

	private const string PushBoxName = "[Body]PushBox";

	/// <summary>
	/// Combined hurt-box bounds in this transform's local space, divided by its lossy scale.
	/// RegisterCollider rewrites it.
	/// </summary>
	private Bounds pushBoxBounds_ = new Bounds(Vector3.zero, Vector3.zero);

	/// <summary>
	/// Half the larger horizontal extent of pushBoxBounds_. For example, a size of (0.8, 1.8, 0.6)
	/// gives 0.4.
	/// </summary>
	private float pushBoxRadius_ = 0f;

	/// <summary>
	/// Bit mask of every named layer that the physics matrix lets the "PushBox" layer collide with.
	/// It is built by OR-ing bits in afterInit.
	/// </summary>
	private LayerMask collisionLayerMask_;

	/// <summary>
	/// The same mask without "MapGround", so IsWallExistingBetweenTarget does not count the floor
	/// as a wall.
	/// </summary>
	private LayerMask collisionLayerMaskIgnoreGround_;

	/// <summary>
	/// Each non-alloc query fills at most 32 entries, so further hits are dropped.
	/// </summary>
	private Collider[] tempRaycastBuffer_ = new Collider[32];

	/// <summary>
	/// Second buffer, so GetOverlapColliders can run a query per candidate without overwriting the
	/// candidate list it is still iterating.
	/// </summary>
	private Collider[] tempRaycastBuffer2_ = new Collider[32];

	/// <summary>
	/// World position of the push-box object, set by RegisterCollider. It is zero when the collider
	/// is neither a capsule nor a box.
	/// </summary>
	public Vector3 Center = Vector3.zero;

	/// <summary>
	/// With a radius of 0.4, this and the two radii below give 0.8, and ShadowRadius gives 1.28.
	/// </summary>
	public float AbsoluteTerrorFieldRadius => pushBoxRadius_ * 2f;

	/// <summary>
	/// Height of the hurt-box bounds in local units.
	/// </summary>
	public float ViewHeightPoint => pushBoxBounds_.size.y;

	public float DengerRadius => pushBoxRadius_ * 2f;

	public float FormationRadius => pushBoxRadius_ * 2f;

	public float ShadowRadius => pushBoxRadius_ * 3.2f;

	protected override void afterInit()
	{
		// Layers 0 to 30 that have a name.
		IEnumerable<int> namedLayers = from layerIndex in Enumerable.Range(0, 31)
			where LayerMask.LayerToName(layerIndex) != string.Empty
			select layerIndex;
		int objectLayer = LayerMask.NameToLayer("PushBox");
		IEnumerable<int> collidingLayers = from layerIndex in namedLayers
			where !Physics.GetIgnoreLayerCollision(objectLayer, layerIndex)
			select layerIndex;
		{
			// For example, layer 9 sets bit 512 in both masks unless that layer is "MapGround".
			foreach (int layer in collidingLayers)
			{
				collisionLayerMask_ |= 1 << layer;
				if (LayerMask.LayerToName(layer) != "MapGround")
				{
					collisionLayerMaskIgnoreGround_ |= 1 << layer;
				}
			}
			// FindTransform looks only at direct, active children, so "Root" must sit right under
			// this object.
			Transform root = FindTransform("Root", base.transform);
			if (root == null)
			{
				// A disabled component gets no Update, and pushBoxCollider_ stays null, so the
				// queries return empty results.
				base.enabled = false;
			}
			else
			{
				Transform pushBoxTransform = FindTransform("[Body]PushBox", base.transform);
				if (pushBoxTransform == null)
				{
					pushBoxTransform = new GameObject("[Body]PushBox").transform;
					pushBoxTransform.parent = root;
					pushBoxTransform.gameObject.SetLayer("HitBox", true);
					pushBoxTransform.gameObject.tag = "HitBox";
				}
				pushBoxCollider_ = pushBoxTransform.GetComponent<Collider>();
				if (pushBoxCollider_ == null)
				{
					base.enabled = false;
				}
				else
				{
					hurtBoxColliders_ = GetColliders(root, "HurtBox");
					MonoSingleton<GameGizmos>.Instance.AddColliders(base.gameObject, "HurtBox", "#00008B4F", hurtBoxColliders_);
					MonoSingleton<GameGizmos>.Instance.AddCollider(base.gameObject, "PushBox", "#CCFFFF4A", pushBoxCollider_);
					// Circles start with radius 1. Update resizes them every frame.
					MonoSingleton<GameGizmos>.Instance.AddCircle2D(base.gameObject, "PushBoxAbsoluteTerrirFieldRadius", "#CCFFFF4A", 1f);
					MonoSingleton<GameGizmos>.Instance.AddCircle2D(base.gameObject, "PushBoxDengerRadius", "#CCFFFF4A", 1f);
					MonoSingleton<GameGizmos>.Instance.AddCircle2D(base.gameObject, "PushBoxFormationRadius", "#CCFFFF4A", 1f);
					MonoSingleton<GameGizmos>.Instance.AddCircle2D(base.gameObject, "PushBoxShadowRadius", "#CCFFFF4A", 1f);
					// Sizes the push box once before the first Update.
					RegisterCollider();
				}
			}
		}
	}

	private void Update()
	{
		// Only an enabled push box is resized, so SetEnable(false) freezes the bounds and radius
		// at their last values.
		if (pushBoxCollider_ && pushBoxCollider_.enabled)
		{
			RegisterCollider();
		}
		MonoSingleton<GameGizmos>.Instance.UpdateCircle2D(base.gameObject, "PushBoxAbsoluteTerrirFieldRadius", AbsoluteTerrorFieldRadius);
		MonoSingleton<GameGizmos>.Instance.UpdateCircle2D(base.gameObject, "PushBoxDengerRadius", DengerRadius);
		MonoSingleton<GameGizmos>.Instance.UpdateCircle2D(base.gameObject, "PushBoxFormationRadius", FormationRadius);
		MonoSingleton<GameGizmos>.Instance.UpdateCircle2D(base.gameObject, "PushBoxShadowRadius", ShadowRadius);
	}

	/// <summary>
	/// Returns the first active direct child with the exact name. It does not search deeper and
	/// skips inactive children.
	/// </summary>
	private Transform FindTransform(string name, Transform searchRoot)
	{
		if (searchRoot == null)
		{
			return null;
		}
		for (int i = 0; i < searchRoot.childCount; i++)
		{
			Transform child = searchRoot.GetChild(i);
			if (child.gameObject.activeSelf && child.name == name)
			{
				return child;
			}
		}
		return null;
	}

	private Collider[] GetColliders(Transform searchRoot, string layerName)
	{
		// GetComponentsInChildren includes searchRoot itself and, by default, skips inactive
		// objects. The match is by tag, using the parameter.
		List<Collider> list = (from t in searchRoot.GetComponentsInChildren<Transform>()
			where t.CompareTag(layerName)
			select t.GetComponent<Collider>()).ToList();
		// Drops tagged objects that have no collider, or whose collider is disabled at the time of
		// collection.
		list.RemoveAll((Collider item) => item == null || !item.enabled);
		return list.ToArray();
	}

	private void RegisterCollider()
	{
		// With no hurt boxes the bounds stay a point at this transform, so the center, size and
		// radius all become zero.
		Bounds bounds = new Bounds(base.transform.position, Vector3.zero);
		Vector3 meanCenter = Vector3.zero;
		for (int i = 0; i < hurtBoxColliders_.Length; i++)
		{
			meanCenter += hurtBoxColliders_[i].bounds.center;
		}
		if (hurtBoxColliders_.Length != 0)
		{
			// Starting from the mean of the centers, which lies inside the union box, keeps that
			// seed point from enlarging the encapsulated result.
			meanCenter /= hurtBoxColliders_.Length;
			bounds = new Bounds(meanCenter, Vector3.zero);
		}
		for (int j = 0; j < hurtBoxColliders_.Length; j++)
		{
			bounds.Encapsulate(hurtBoxColliders_[j].bounds);
		}
		// For example, with the transform at (10,0,0), lossy scale 2, and bounds of center
		// (10,1,0) and size (1,2,1), the result is a center of (0,0.5,0), a size of (0.5,1,0.5)
		// and a radius of 0.25.
		Vector3 center = new Vector3((bounds.center.x - base.transform.position.x) / base.transform.lossyScale.x, (bounds.center.y - base.transform.position.y) / base.transform.lossyScale.y, (bounds.center.z - base.transform.position.z) / base.transform.lossyScale.z);
		Vector3 size = new Vector3(bounds.size.x / base.transform.lossyScale.x, bounds.size.y / base.transform.lossyScale.y, bounds.size.z / base.transform.lossyScale.z);
		pushBoxBounds_ = new Bounds(center, size);
		// A tie between x and z takes z.
		pushBoxRadius_ = ((!(pushBoxBounds_.size.x > pushBoxBounds_.size.z)) ? (pushBoxBounds_.size.z * 0.5f) : (pushBoxBounds_.size.x * 0.5f));
		Collider collider = pushBoxCollider_;
		CapsuleCollider capsuleCollider = collider as CapsuleCollider;
		if (capsuleCollider != null)
		{
			// The collider is reshaped to fit the hurt boxes only when this setting is on.
			// Otherwise only Center is refreshed.
			if (QuabetroSetting.HackFigurePushBoxAutoResize)
			{
				capsuleCollider.radius = pushBoxRadius_;
				capsuleCollider.center = pushBoxBounds_.center;
				capsuleCollider.height = pushBoxBounds_.size.y;
			}
			Center = capsuleCollider.gameObject.transform.position;
			// Returning here keeps the box branch from running for a capsule.
			return;
		}
		BoxCollider boxCollider = collider as BoxCollider;
		if (boxCollider != null)
		{
			if (QuabetroSetting.HackFigurePushBoxAutoResize)
			{
				boxCollider.center = pushBoxBounds_.center;
				boxCollider.size = pushBoxBounds_.size;
			}
			Center = boxCollider.gameObject.transform.position;
		}
		else
		{
			Center = Vector3.zero;
		}
	}

	public void SetEnable(bool enabled)
	{
		// Also controls the per-frame resizing and whether the queries run at all.
		if (pushBoxCollider_)
		{
			pushBoxCollider_.enabled = enabled;
		}
	}

	public void SetLayer(string layer)
	{
		// System.Diagnostics.Debug.Assert is compiled only with DEBUG defined. Otherwise a null
		// collider reaches the next line.
		System.Diagnostics.Debug.Assert(pushBoxCollider_ != null);
		pushBoxCollider_.gameObject.SetLayer(layer, true);
	}

	public bool Contains(Collider collider)
	{
		// Identity check that lets the queries skip the figure's own push box among their hits.
		return pushBoxCollider_ != null && pushBoxCollider_ == collider;
	}

	/// <summary>
	/// Two stages are used. A sphere of pushBoxRadius_ around the next position finds candidates.
	/// Only when one of them is not the push box itself does a shape query matching the push box
	/// run there. Its hits, minus the push box and any duplicates, form the result.
	/// </summary>
	public List<Collider> GetOverlapColliders(Vector3 nextWorldPosition)
	{
		List<Collider> list = new List<Collider>();
		if (pushBoxCollider_ == null || !pushBoxCollider_.enabled)
		{
			return list;
		}
		int candidateCount = Physics.OverlapSphereNonAlloc(nextWorldPosition, pushBoxRadius_, tempRaycastBuffer_, collisionLayerMask_, QueryTriggerInteraction.Ignore);
		for (int i = 0; i < candidateCount; i++)
		{
			if (Contains(tempRaycastBuffer_[i]))
			{
				continue;
			}
			int hitCount = 0;
			Collider collider = pushBoxCollider_;
			CapsuleCollider capsuleCollider = collider as CapsuleCollider;
			if (capsuleCollider != null)
			{
				Vector3 axis;
				// Maps CapsuleCollider.direction 0, 1 and 2 to the world x, y and z axes. The
				// capsule's rotation is not applied.
				switch (capsuleCollider.direction)
				{
				case 0:
					axis = Vector3.right;
					break;
				case 1:
					axis = Vector3.up;
					break;
				case 2:
					axis = Vector3.forward;
					break;
				default:
					throw new Exception("Capsule push box direction error");
				}
				// For a height of 2 along y, the capsule ends are the position plus and minus
				// (0,1,0).
				Vector3 vector = axis * capsuleCollider.height * 0.5f;
				hitCount = Physics.OverlapCapsuleNonAlloc(nextWorldPosition - vector, nextWorldPosition + vector, capsuleCollider.radius, tempRaycastBuffer2_, collisionLayerMask_, QueryTriggerInteraction.Ignore);
			}
			else
			{
				BoxCollider boxCollider = collider as BoxCollider;
				if (boxCollider != null)
				{
					// The box size is halved into half extents and oriented by the push box's
					// rotation.
					hitCount = Physics.OverlapBoxNonAlloc(nextWorldPosition, boxCollider.size * 0.5f, tempRaycastBuffer2_, boxCollider.transform.rotation, collisionLayerMask_, QueryTriggerInteraction.Ignore);
				}
				else
				{
					SphereCollider sphereCollider = collider as SphereCollider;
					if (sphereCollider != null)
					{
						hitCount = Physics.OverlapSphereNonAlloc(nextWorldPosition, sphereCollider.radius, tempRaycastBuffer2_, collisionLayerMask_, QueryTriggerInteraction.Ignore);
					}
				}
			}
			// For any other collider type hitCount stays 0 and nothing is added.
			for (int j = 0; j < hitCount; j++)
			{
				if (!Contains(tempRaycastBuffer2_[j]) && !list.Contains(tempRaycastBuffer2_[j]))
				{
					list.Add(tempRaycastBuffer2_[j]);
				}
			}
		}
		return list;
	}

	public Vector3 GetValidPositionByCollision(Vector3 position)
	{
		if (pushBoxCollider_ == null || !pushBoxCollider_.enabled)
		{
			// A disabled push box leaves the figure where it is.
			return base.transform.position;
		}
		// Overlaps are found at the requested position.
		List<Collider> overlapColliders = GetOverlapColliders(position);
		Vector3 push = Vector3.zero;
		for (int i = 0; i < overlapColliders.Count; i++)
		{
			Vector3 direction;
			float distance;
			// ComputePenetration gives the direction and distance that move the first collider out
			// of the second. Non-overlapping pairs return false and add nothing.
			if (Physics.ComputePenetration(pushBoxCollider_, pushBoxCollider_.transform.position, pushBoxCollider_.transform.rotation, overlapColliders[i], overlapColliders[i].transform.transform.position, overlapColliders[i].transform.rotation, out direction, out distance))
			{
				push += direction * distance;
			}
		}
		// Corrections add up. For example, pushes of (0.1,0,0) and (0,0,0.2) move the figure by
		// (0.1,0,0.2) from its current position.
		return base.transform.position + push;
	}

	/// <summary>
	/// Reports whether the push box, placed at the given position, would penetrate any non-ground
	/// collider from the ground-free mask. It stops at the first such collider.
	/// </summary>
	public bool IsWallExistingBetweenTarget(Vector3 position)
	{
		if (pushBoxCollider_ == null || !pushBoxCollider_.enabled)
		{
			return false;
		}
		int candidateCount = Physics.OverlapSphereNonAlloc(position, pushBoxRadius_, tempRaycastBuffer_, collisionLayerMaskIgnoreGround_, QueryTriggerInteraction.Ignore);
		for (int i = 0; i < candidateCount; i++)
		{
			if (Contains(tempRaycastBuffer_[i]))
			{
				continue;
			}
			Vector3 direction;
			float distance;
			// Unlike the other queries, this places the push box at the tested position rather
			// than at its current one.
			if (Physics.ComputePenetration(pushBoxCollider_, position, pushBoxCollider_.transform.rotation, tempRaycastBuffer_[i], tempRaycastBuffer_[i].transform.position, tempRaycastBuffer_[i].transform.rotation, out direction, out distance))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Runs one shape query at the position and sums the penetration vectors of the push box at its
	/// current pose against each hit other than itself. The sum is returned as-is, not scaled by
	/// time.
	/// </summary>
	public Vector3 GetVelocityAfterCheckingCollision(Vector3 position)
	{
		if (pushBoxCollider_ == null || !pushBoxCollider_.enabled)
		{
			return Vector3.zero;
		}
		// Stays 0 for collider types other than capsule, box or sphere, giving a zero vector.
		int hitCount = 0;
		Collider collider = pushBoxCollider_;
		CapsuleCollider capsuleCollider = collider as CapsuleCollider;
		if (capsuleCollider != null)
		{
			Vector3 axis;
			switch (capsuleCollider.direction)
			{
			case 0:
				axis = Vector3.right;
				break;
			case 1:
				axis = Vector3.up;
				break;
			case 2:
				axis = Vector3.forward;
				break;
			default:
				throw new Exception("Capsule push box direction error");
			}
			Vector3 vector = axis * capsuleCollider.height * 0.5f;
			hitCount = Physics.OverlapCapsuleNonAlloc(position - vector, position + vector, capsuleCollider.radius, tempRaycastBuffer_, collisionLayerMask_, QueryTriggerInteraction.Ignore);
		}
		else
		{
			BoxCollider boxCollider = collider as BoxCollider;
			if (boxCollider != null)
			{
				hitCount = Physics.OverlapBoxNonAlloc(position, boxCollider.size * 0.5f, tempRaycastBuffer_, boxCollider.transform.rotation, collisionLayerMask_, QueryTriggerInteraction.Ignore);
			}
			else
			{
				SphereCollider sphereCollider = collider as SphereCollider;
				if (sphereCollider != null)
				{
					hitCount = Physics.OverlapSphereNonAlloc(position, sphereCollider.radius, tempRaycastBuffer_, collisionLayerMask_, QueryTriggerInteraction.Ignore);
				}
			}
		}
		Vector3 push = Vector3.zero;
		for (int i = 0; i < hitCount; i++)
		{
			if (Contains(tempRaycastBuffer_[i]))
			{
				continue;
			}
			Vector3 direction;
			float distance;
			if (Physics.ComputePenetration(pushBoxCollider_, pushBoxCollider_.transform.position, pushBoxCollider_.transform.rotation, tempRaycastBuffer_[i], tempRaycastBuffer_[i].transform.position, tempRaycastBuffer_[i].transform.rotation, out direction, out distance))
			{
				push += direction * distance;
			}
		}
		if (QuabetroSetting.HackGetVelocityAfterCheckingCollisionZeroOfY)
		{
			// When this setting is on, the correction stays horizontal.
			push.y = 0f;
		}
		return push;
	}
}
