using UnityEngine;

public class JumpOffZone : MonoBehaviour
{
    private void OnCollisionStay(Collision collision)
    {
        // Uses the root of the touching object; it must have a FigureMover, or this throws.
        GameObject obj = collision.transform.root.gameObject;
        var fm = obj.GetComponent<FigureMover>();
        fm.SetIgnoreNavMesh(true, "JumpOffZone");
    }
}
