/*
 * Scales ControlObject by how far its Y has moved from the Y saved at Start. The Y is read in
 * world or local space, as CheckGroudDistanceByWorldY selects.
 */
using UnityEngine;

public class SimpleGroundDistanceScaleControler : MonoBehaviour
{
    public GameObject ControlObject;
    public bool CheckGroudDistanceByWorldY = true;
    public float lerpSpeed = 3;
    private Vector3 defaultScale_;
    public float maxLevelGroundDistance = 0;
    public bool SaveDefaultYOnStart = true;
    /// <summary>
    /// Saved only when SaveDefaultYOnStart is set; otherwise the distance is measured from Y 0.
    /// </summary>
    private float defaultYLocal_ = 0;
    private float defaultYWorld_ = 0;
    private float currntY_ = 0;
    void Start()
    {
        if (ControlObject == null)
        {
            Destroy(this);
            Logger.LogError($"{gameObject.name} : SimpleGroundDistanceScaleControler's ControlObject was null!");
            return;
        }
        defaultScale_ = ControlObject.transform.localScale;
        if (SaveDefaultYOnStart)
        {
            defaultYLocal_ = ControlObject.transform.localPosition.y;
            defaultYWorld_ = ControlObject.transform.position.y;
        }
    }

    public void Update()
    {
        checkGroundDistance(CheckGroudDistanceByWorldY);
    }

    private void checkGroundDistance(bool useWorldY)
    {
        var targetY = 0f;
        if (useWorldY)
        {
            currntY_ = ControlObject.transform.position.y;
            targetY = defaultYWorld_;
        }
        else
        {
            currntY_ = ControlObject.transform.localPosition.y;
            targetY = defaultYLocal_;
        }


        if (targetY != currntY_)
        {
            // With both x values at 0, this is the absolute Y difference.
            var dist = Vector2.Distance(new Vector2(0, targetY), new Vector2(0, currntY_));
            // Example: maxLevelGroundDistance 2 and a distance of 0.5 give 1.5 times the default
            // scale. Distances of 2 or more give zero scale.
            ControlObject.transform.localScale = defaultScale_ * (maxLevelGroundDistance - Mathf.Clamp(dist, 0f, maxLevelGroundDistance));
        }
        else
        {
            if (ControlObject.transform.localScale != defaultScale_)
            {
                // The default is the Lerp start. With lerpSpeed 3 at 60 frames per second, t is
                // 0.05, so the scale lands 95% of the way back to default at once.
                ControlObject.transform.localScale = Vector3.Lerp(defaultScale_, ControlObject.transform.localScale, lerpSpeed * Time.deltaTime);
            }
        }
    }
}
