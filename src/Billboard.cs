// Keeps a world-space label turned the same way as the camera (UiCamera3D, else the main camera).
using UnityEngine;

public class Billboard : MonoBehaviour
{
    public static Camera UiCamera3D;

    void LateUpdate()
    {
        var camera = UiCamera3D != null ? UiCamera3D : Camera.main;
        if (camera == null) return;
        transform.rotation = camera.transform.rotation;
    }
}
