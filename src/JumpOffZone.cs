using UnityEngine;

public class JumpOffZone : MonoBehaviour
{
    private void OnCollisionStay(Collision collision)
    {
        // Uses the root of the touching object; roots without a FigureMover are ignored.
        GameObject rootObject = collision.transform.root.gameObject;
        var figureMover = rootObject.GetComponent<FigureMover>();
        if (figureMover != null)
            figureMover.SetIgnoreNavMesh(true, "JumpOffZone");
    }
}
