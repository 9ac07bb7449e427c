/*
 * Each frame casts a ray along the main camera's forward axis, picks the hit tagged MapGround, and
 * places this object 3 units back from it toward the camera.
 */
using UnityEngine;

public class TestScreenCenter : MonoBehaviour
{
    void Update()
    {
        Ray ray = new Ray(Camera.main.transform.position, Camera.main.transform.forward);

        Debug.DrawRay(ray.origin, (Camera.main.transform.forward * 50000000.0f), Color.red);

        RaycastHit[] hit = Physics.RaycastAll(ray, float.PositiveInfinity);

        var groundHit = hit.FirstOrDefaultFast(v => v.collider.gameObject.CompareTag("MapGround"));
        transform.position = groundHit.point + (-Camera.main.transform.forward * 3.0f);
    }
}
