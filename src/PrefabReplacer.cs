using NaughtyAttributes;
using System.Collections.Generic;
using System.Linq;
#if UNITY_EDITOR
using UnityEditor;
#endif
using UnityEngine;

public class PrefabReplacer : MonoBehaviour
{
    [Label("置換のプレハブリスト")]
    public List<GameObject> prefabs;

    List<GameObject> pbs_ =  new List<GameObject>();
    List<GameObject> removeObs_ = new List<GameObject>();

    /// <summary>
    /// 自動替換子物體
    /// </summary>
    [Button]
    void ReplaceChildrenWithPrefabs()
    {
#if UNITY_EDITOR
        foreach (var prefab in prefabs)
        {
            var matchChildren = System.Array.FindAll(GetComponentsInChildren<MeshRenderer>(), child => child.name == prefab.name);
            foreach (var match in matchChildren)
            {
                var replacement = PrefabUtility.InstantiatePrefab(prefab) as GameObject;
                replacement.transform.position = match.transform.position;
                replacement.transform.rotation = match.transform.rotation;
                replacement.transform.localScale = match.transform.localScale;

                //復刻成功
                pbs_.Add(replacement);
            }

            removeObs_.AddRange(System.Array.ConvertAll(matchChildren, (v) => v.gameObject));
        }

        if (pbs_.Any())
        {
            var postParent = new GameObject("LEVEL");
            postParent.transform.SetParent(transform);

            pbs_.ForEach(go => go.transform.SetParent(postParent.transform));
            removeObs_.ForEach(go => DestroyImmediate(go.gameObject));

            pbs_.Clear();
            removeObs_.Clear();
        }
#endif
    }
}
