/*
 * Finds objects standing between a camera and each tracked target and asks them to dissolve. Each
 * frame Update casts a ray from the camera to every transform in TargetList, limited to
 * DissolveLayerMask, and passes the target's viewport position to the DissolveReciver on each hit
 * object.
 */
using System.Collections.Generic;
using UnityEngine;

public class DissolveMaskChecker : MonoBehaviour
{
    /// <summary>
    /// 目標とする溶解対象
    /// </summary>
    public List<Transform> TargetList;

    /// <summary>
    /// Dissolveさせたいやつ
    /// </summary>
    public LayerMask DissolveLayerMask;

    /// <summary>
    /// フォーカスするカメラ
    /// </summary>
    public Camera Camera;

    public static DissolveMaskChecker Instance;

    public void Awake()
    {
        Instance = this;
        if (Camera == null)
        {
            enabled = false;
        }
    }
    public void BindNewFollowTarget(Transform transform)
    {
        TargetList.Add(transform);
    }
    public void RemoveFollowTarget(Transform transform)
    {
        TargetList.Remove(transform);
    }

    /// <summary>
    /// Maps each hit transform to its receiver; a null entry is stored when a hit has none, so
    /// GetComponent runs only once per transform until OnDisable empties the cache.
    /// </summary>
    Dictionary<Transform, DissolveReciver> dissDic = new Dictionary<Transform, DissolveReciver>();
    public void Update()
    {
        if (!(TargetList.Count > 0)) return;

        foreach(var target in TargetList)
        {
            var screenPos = Camera.WorldToViewportPoint(target.position);
            screenPos.z = Screen.width / Screen.height;
            var cameraVector = (target.position - Camera.transform.position);
            // The ray length is the camera-to-target distance, so only colliders in front of the
            // target are hit.
            var hits = Physics.RaycastAll(Camera.transform.position, cameraVector, cameraVector.magnitude, DissolveLayerMask);
            if(hits.Length > 0)
            {
                foreach(var hit in hits)
                {
                    if (!dissDic.ContainsKey(hit.transform))
                    {
                        var receiver = hit.transform.GetComponent<DissolveReciver>();
                        dissDic.Add(hit.transform, receiver);
                    }
                    dissDic[hit.transform]?.DissolveRequest(screenPos);
                }
            }
        }


    }

    private void OnDisable()
    {
        dissDic = new Dictionary<Transform, DissolveReciver>();
    }
}
