/*
 * Counts life down by frame time and destroys its GameObject at zero or below.
 */
using UnityEngine;

public class TestMotionAutoDestroy : MonoBehaviour
{
    public float life = 3.0f;

    void Update()
    {
        life -= Time.deltaTime;
        if (life <= 0.0f)
        {
            Destroy(gameObject);
        }
    }
}
