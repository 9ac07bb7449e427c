/*
 * Drives a dissolve cutout on one renderer through a MaterialPropertyBlock, so the shared material
 * itself is left untouched. Each DissolveRequest eases the cutout position toward the requested
 * point, eases the cutout and falloff sizes toward their end values, and stamps the time. Once
 * requests stop for longer than AutoDissolveCancelTime, Update shrinks the cutout size back to
 * zero.
 */
using UnityEngine;

public class DissolveReciver : MonoBehaviour
{
    public Renderer Renderer;



    MaterialPropertyBlock props_;

    int cutoutPositionUid_;
    int cutoutUid_;
    int falloffUid_;


    public float cutoutEndValue = 0.1f;
    public float falloffEndValue = 0.05f;

    public float AutoDissolveCancelTime = 0.125f;

    float lastOnHitTime;
    public bool isOnHit = false;

    public void Awake()
    {
        if(Renderer == null)
        {
            Renderer = gameObject.GetComponent<Renderer>();
        }
        if (Renderer == null)
        {
            this.enabled = false;
            return;
        }

        props_ = new MaterialPropertyBlock();
        cutoutPositionUid_ = Shader.PropertyToID("_DissolveCutoutPosition");
        cutoutUid_ = Shader.PropertyToID("_DissolveCutoutSize");
        falloffUid_ = Shader.PropertyToID("_DissolveFalloffSize");
        Renderer.GetPropertyBlock(props_);
    }

    public void DissolveRequest(Vector2 cutoffPosition)
    {
        if (Renderer == null) return;
        isOnHit = true;

        Renderer.GetPropertyBlock(props_);
        var currCp = props_.GetVector(cutoutPositionUid_);
        // The position moves a tenth of the way toward the midpoint of old and new, so about 5%
        // toward the request: starting at (0,0) with a request at (1,1) gives (0.05,0.05).
        props_.SetVector(cutoutPositionUid_, Vector2.Lerp(currCp, (currCp + (Vector4)cutoffPosition) * 0.5f, 0.1f));
        props_.SetFloat(cutoutUid_, Mathf.Lerp(props_.GetFloat(cutoutUid_),cutoutEndValue, 0.1f));
        props_.SetFloat(falloffUid_, Mathf.Lerp(props_.GetFloat(falloffUid_), falloffEndValue, 0.1f));
        Renderer.SetPropertyBlock(props_);
        lastOnHitTime = Time.time;
    }

    private void Update()
    {
        if(Renderer == null)
        {
            enabled = false;
            return;
        }


        if (isOnHit)
        {
            if (Time.time - lastOnHitTime > AutoDissolveCancelTime)
            {
                Renderer.GetPropertyBlock(props_);
                var curr = props_.GetFloat(cutoutUid_);
                props_.SetFloat(cutoutUid_,Mathf.Lerp(curr, 0.0f, 0.1f));
                // The check uses the value read before this frame's decay; below 0.015 the cutout
                // is snapped to zero and decay stops until the next request.
                if (curr < 0.015)
                {
                    props_.SetFloat(cutoutUid_, 0);
                    isOnHit = false;
                }
                Renderer.SetPropertyBlock(props_);
            }
        }
    }
}
