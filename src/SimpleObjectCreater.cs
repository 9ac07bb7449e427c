/*
 * Creates SpawnTimes clones of TemplateObject, either on Awake when SpawnOnAwake is set or
 * whenever SpawnObject is called. Each clone is named with its index and activated, even if the
 * template is inactive. A clone can get its own copies of its MeshRenderer materials and is moved
 * under Parent when one is given. Its position, extra rotation and scale are either fixed or
 * multiplied by the clone index.
 */
using Cysharp.Threading.Tasks;
using System.Collections.Generic;
using UnityEngine;
public class SimpleObjectCreater : MonoBehaviour
{
    public int SpawnTimes = 1;
    public Vector3 PerSpace = Vector3.zero;
    public Vector3 PerRotation = Vector3.zero;
    public Vector3 PerScale = Vector3.one;
    public Transform Parent;
    public bool SpawnOnAwake = true;
    public bool TransformChangeByTimes = false;
    public bool RotationChangeByTimes = false;
    public bool ScaleChangeByTimes = false;
    public GameObject TemplateObject;
    public bool UseNewMaterial = false;
    public void Awake()
    {
        if (SpawnOnAwake)
        {
            SpawnObject();
        }
    }
    public void SpawnObject()
    {
        for (int i = 0; i < SpawnTimes; ++i)
        {
            var cloneObj = GameObject.Instantiate(TemplateObject);
            cloneObj.SetActive(true);
            cloneObj.name = $"{cloneObj.name}[{i}]";
            if (UseNewMaterial)
            {
                MeshRenderer[] renderers = cloneObj.GetComponentsInChildren<MeshRenderer>();
                foreach (var render in renderers)
                {
                    List<Material> mats = new List<Material>();
                    foreach (Material mat in render.materials)
                    {
                        Material newMat = new Material(mat);
                        mats.Add(newMat);
                    }
                    render.materials = mats.ToArray();
                }
            }
            if (Parent != null)
            {
                // The local position below is set after parenting, so it is relative to Parent, or
                // to the world when no Parent is given.
                cloneObj.transform.parent = Parent;
            }
            if (TransformChangeByTimes)
            {
                // The index starts at 0. With PerSpace (1,0,0) the clones sit at x 0, 1, 2 and so
                // on, and with ScaleChangeByTimes the first clone has zero scale.
                cloneObj.transform.localPosition = PerSpace * i;
            }
            else
            {
                cloneObj.transform.localPosition = PerSpace;
            }
            if (RotationChangeByTimes)
            {
                cloneObj.transform.Rotate(PerRotation * i);
            }
            else
            {
                cloneObj.transform.Rotate(PerRotation);
            }
            if (ScaleChangeByTimes)
            {
                cloneObj.transform.localScale = PerScale * i;
            }
            else
            {
                cloneObj.transform.localScale = PerScale;
            }
        }
    }
}
