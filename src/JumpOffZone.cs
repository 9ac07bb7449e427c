using UnityEngine;

public class JumpOffZone : MonoBehaviour
{
    private void OnCollisionStay(Collision collision)
    {
        // Uses the root of the touching object; roots without a FigureMover are ignored.
        GameObject obj = collision.transform.root.gameObject;
        var fm = obj.GetComponent<FigureMover>();
        if (fm != null)
            fm.SetIgnoreNavMesh(true, "JumpOffZone");
    }
}
