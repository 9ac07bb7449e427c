/*
 * On each Space key press, plays the serialized ground particle through EffectSystem.Instance with
 * the inspector's velocity and scale.
 */
using TELSALIA;
using UnityEngine;

public class EffectSystemTest : MonoBehaviour
{
    [SerializeField] private string effectName = "105_FXLWBloodSpray01/SplashShape/BloodSpot";
    [SerializeField] private bool targetPointIsCharactor = true;
    [SerializeField] private Vector3 velocity = Vector3.zero;
    [SerializeField] private float scale = 1;

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            // When the flag is set, the parent's position is used, so the object then needs a
            // parent.
            EffectSystem.Instance.PlayParticleGround(effectName,
                targetPointIsCharactor ? transform.parent.position : transform.position,
                velocity, scale);
        }
    }
}
