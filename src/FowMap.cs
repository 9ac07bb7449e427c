/*
 * Reports a moving object's sight radius to FogOfWarEffect. FogOfWarExplorer keeps one
 * FOWFieldData holding its position, radius and squared radius. It sends that data again whenever
 * the object enters a new fog map cell and every AutoUpdateRate seconds, and releases it on
 * destroy.
 */
using UnityEngine;

public struct FOWMapPos
{
    public int x;
    public int y;
    public FOWMapPos(int x, int y)
    {
        this.x = x;
        this.y = y;
    }
}

public class FOWFieldData
{
    public float radiusSquare;
    public Vector3 position;
    public float radius;

    public FOWFieldData(Vector3 position, float radius)
    {
        this.position = position;
        this.radius = radius;
        this.radiusSquare = radius * radius;
    }
}

public class FogOfWarExplorer : MonoBehaviour
{
    public float radius;
    public float AutoUpdateRate = 0.1f;

    private float autoUpdateRateRemine_;

    private Vector3 originPosition_;
    private FOWMapPos fowMapPos_;
    private FOWFieldData fieldData_;
    private bool isInitialized_ = false;

    private void Start()
    {
        fieldData_= new FOWFieldData(transform.position, radius);
        autoUpdateRateRemine_ = AutoUpdateRate;
    }

    private void Update()
    {
        // A radius of zero or less skips both the move check and the timed refresh.
        if (radius <= 0) return;

        if (originPosition_ != transform.position)
        {
            originPosition_ = transform.position;

            // 只移动了一点点，毫无变化就不更新
            FOWMapPos nowPos = FogOfWarEffect.WorldPositionToFOW(transform.position);
            // Small moves within the same map cell send nothing; the first detected move always
            // sends, because isInitialized_ starts false.
            if (!(fowMapPos_.x == nowPos.x && fowMapPos_.y == nowPos.y) || !isInitialized_)
            {
                fowMapPos_ = nowPos;
                isInitialized_ = true;

                fieldData_.position = transform.position;
                fieldData_.radius = radius;
                fieldData_.radiusSquare = radius * radius;
                FogOfWarEffect.UpdateFOWFieldData(fieldData_);
            }
        }

        if (AutoUpdateRate <= 0)
            return;
        autoUpdateRateRemine_ -= Time.deltaTime;
        // With AutoUpdateRate 0.1 and 0.016 s frames, the timer runs out on the seventh frame and
        // is reset to the full rate.
        if (autoUpdateRateRemine_ <= 0)
        {
            autoUpdateRateRemine_ = this.AutoUpdateRate;
            FogOfWarEffect.UpdateFOWFieldData(fieldData_);
        }
    }

    public void ForceUpdate()
    {
        FogOfWarEffect.UpdateFOWFieldData(fieldData_);
    }

    private void OnDestroy()
    {
        // fieldData_ is only created in Start, so an object destroyed before Start has nothing to
        // release.
        if(fieldData_!=null)
            FogOfWarEffect.ReleaseFOWFieldData(fieldData_);
        fieldData_ = null;
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(transform.position, radius);
    }
}
