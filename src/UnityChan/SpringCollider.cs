using UnityEngine;

namespace UnityChan
{
	// The SpringCollider manage the colliders of the spring for SpringBone components.

	public class SpringCollider : MonoBehaviour
	{
		/// <summary>
		/// Radius of the wire sphere drawn by the selection gizmo. The transform's scale is not
		/// applied to it.
		/// </summary>
		public float radius = 0.5f;


		/// <summary>
		/// Raises the draw gizmos selected event.
		/// </summary>
		void OnDrawGizmosSelected()
		{
			Gizmos.color = Color.green;
			Gizmos.DrawWireSphere(transform.position, radius);
		}
	}
}
