/*
 * Turns FixTarget's local rotation smoothly toward a new value chosen from a list of
 * CheckRotationData assets. The check runs on Start from the parent's Y angle when AutoStart is
 * set, and on each trigger entry from the angle to the entering collider. DoFixTransform adjusts
 * the incoming angle, picks the first asset whose range contains it and starts LookNewRotation,
 * which lerps frame by frame. Cts is shared between them: each new rotation cancels the running
 * one, and OnDisable and OnDestroy cancel it too.
 */
using Cysharp.Threading.Tasks;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "NewCheckRotationData", menuName = "Fix Data/Rotation Fix/Check Rotation Data")]
[System.Serializable]
public class CheckRotationData : ScriptableObject
{
    /// <summary>
    /// Pairs of (Y angle to match, degrees to add to the incoming angle), applied in
    /// DoFixTransform.
    /// </summary>
    public Vector2[] RotationFixAngles;
    /// <summary>
    /// Inclusive (min, max) range the adjusted angle must fall in for this entry to apply.
    /// </summary>
    public Vector2 TargetRotationRange;
    public CheckRotationSetValueMode SetValueMode;
    public Vector3 OffsetPosition;
    public Vector3 OffsetRotation;
    public Vector3 SetPosition;
    public Vector3 SetRotation;
    public enum CheckRotationSetValueMode
    {
        UseOffset,
        UseSet
    }
}

public class FixTransformByRotation : MonoBehaviour
{
    public List<CheckRotationData> CheckRotationList = new List<CheckRotationData>();
    public bool AutoStart = true;
    public bool UseTriggerCheck = false;
    public bool Reuseable = false;

    public Transform Parent;
    public Transform FixTarget;

    public bool UseLerp = true;

    /// <summary>
    /// Set only at the end of Start when AutoStart is on; until then OnEnable and OnDisable leave
    /// Cts alone.
    /// </summary>
    bool isInited_ = false;

    protected System.Threading.CancellationTokenSource Cts = null;
    public void Start()
    {
        if(!AutoStart)
            return;

        Cts = new System.Threading.CancellationTokenSource();

        if (Parent != null)
        {
            DoFixTransform(Parent.localRotation.eulerAngles.y);
        }
        isInited_ = true;
    }


    public void OnTriggerEnter(Collider other)
    {
        if (!UseTriggerCheck)
            return;

        var dis = other.transform.position - transform.position;
        // Vector3.Angle gives an unsigned 0 to 180 degrees, so colliders at the same angle to the
        // left and to the right give the same value.
        var targetRotation = Vector3.Angle(dis, transform.forward);

        DoFixTransform(targetRotation);

    }
    public void DoFixTransform(float targetRotation)
    {
        var currentRotation = transform.rotation.eulerAngles.y;
        // Rounded up to a whole degree, e.g. 37.2 becomes 38.
        targetRotation = Mathf.CeilToInt(targetRotation);
        bool started = false;

        // Entries are checked in list order, and angle adjustments carry over from one entry to
        // the next. Example: incoming 38 with this transform's Y at 90 and a pair (90, 150): 38 +
        // 150 = 188, which is over 180, so 8; an entry with range (0, 45) then matches.
        for (int i = 0; i < CheckRotationList.Count; i++)
        {
            var c = CheckRotationList[i];


            for (int ii = 0; ii < c.RotationFixAngles.Length; ii++)
            {
                // Exact float comparison, so only a Y angle equal to x triggers the addition.
                if (currentRotation == c.RotationFixAngles[ii].x)
                {
                    targetRotation += c.RotationFixAngles[ii].y;
                }
                if (targetRotation > 180f)
                {
                    targetRotation -= 180;
                }
            }

            if (targetRotation >= c.TargetRotationRange.x && targetRotation <= c.TargetRotationRange.y)
            {
                // Cancels the running rotation first; LookNewRotation then installs its own
                // source, so the old loop exits and, seeing that Cts is no longer its own, does
                // not destroy the component.
                Cts?.Cancel();
                switch (c.SetValueMode)
                {
                    case CheckRotationData.CheckRotationSetValueMode.UseOffset:
                        // UseOffset adds OffsetRotation to FixTarget's current local Euler angles;
                        // UseSet replaces them with SetRotation.
                        LookNewRotation(Quaternion.Euler(FixTarget.localEulerAngles.x + c.OffsetRotation.x, FixTarget.localEulerAngles.y + c.OffsetRotation.y, FixTarget.localEulerAngles.z + c.OffsetRotation.z))
                            .Forget()
                        ;
                        break;

                    case CheckRotationData.CheckRotationSetValueMode.UseSet:
                        LookNewRotation(Quaternion.Euler(c.SetRotation.x, c.SetRotation.y, c.SetRotation.z))
                            .Forget()
                        ;
                        break;
                }
                started = true;
                break;
            }
        }

        if (!Reuseable && !started)
        {
            // Without Reuseable the component removes itself after one check: at once when
            // nothing matched, otherwise when the started rotation ends.
            Destroy(this);
        }
    }

    async UniTaskVoid LookNewRotation(Quaternion rotation)
    {
        // Each run keeps its own source, so the checks below can tell whether a newer run has
        // replaced it in Cts.
        var cts = new System.Threading.CancellationTokenSource();
        Cts = cts;

        while (true)
        {
            if (cts.IsCancellationRequested)
            {
                break;
            }

            // Closes 1.5 × deltaTime of the remaining difference each frame, about 2.5% at 60 fps,
            // so the rotation slows near the end; the 0.5 degree check below snaps it to finish.
            FixTarget.localRotation = Quaternion.Lerp(FixTarget.localRotation, rotation, Time.deltaTime * 1.5f);

            if (Quaternion.Angle(FixTarget.localRotation, rotation) < 0.5f)
            {
                FixTarget.localRotation = rotation;
                break;
            }

            // The destroy token ends the wait if the component is destroyed mid-rotation.
            await UniTask.Yield(
                 PlayerLoopTiming.TimeUpdate,
                 this.GetCancellationTokenOnDestroy()
                 );
        }

        // Cts is null when OnDisable cancelled this run, so disabling during a rotation also
        // removes a non-Reuseable component; a run that was replaced leaves removal to the newer
        // run.
        if (!Reuseable && (Cts == cts || Cts == null))
        {
            Destroy(this);
        }
    }

    private void OnEnable()
    {
        if (!isInited_)
            return ;

        // Gives DoFixTransform's Cancel a source again after OnDisable cleared it.
        if (Cts == null)
            Cts = new System.Threading.CancellationTokenSource();
    }
    private void OnDisable()
    {
        if (!isInited_)
            return ;

        Cts?.Cancel();
        // Cancelling the source makes a running rotation loop stop at its next check; OnEnable then
        // makes a new one.
        Cts = null;
    }
    private void OnDestroy()
    {
        Cts?.Cancel();
    }
}
