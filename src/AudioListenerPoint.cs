/*
 * Pulses the attached mesh's material color between two serialized colors: Start fetches the
 * MeshRenderer once, and each Update recolors it from a time-based blend factor.
 */
using UnityEngine;

public class AudioListenerPoint : MonoBehaviour
{
    [SerializeField]
    Color color1_ = Color.white;
    [SerializeField]
    Color color2_ = Color.yellow;
    [SerializeField]
    float loopTime_ = 1.0f;

    private MeshRenderer mesh_;

    float Blend( float a, float b, float r ) { return a * r + b * ( 1.0f - r ); }

    // Start is called before the first frame update
    void Start()
    {
        mesh_ = GetComponent<MeshRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        // With the default loop time of 1, t runs 0→1→0; t=1 gives color1_, t=0 gives color2_, and
        // t=0.5 an even mix.
        var t = Mathf.PingPong( Time.time, loopTime_ );
        mesh_.material.color = new Color(
            Blend( color1_.r, color2_.r, t ),
            Blend( color1_.g, color2_.g, t ),
            Blend( color1_.b, color2_.b, t ),
            Blend( color1_.a, color2_.a, t ) );
    }
}
