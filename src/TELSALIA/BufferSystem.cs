using System.Collections.Generic;
using UnityEngine;

namespace TELSALIA
{
    /// <summary>
    /// Lends empty helper objects placed at a position (e.g. a point a sound plays from) and takes
    /// them back for reuse. Objects it did not lend are ignored by Return.
    /// </summary>
    public class BufferSystem : MonoSingleton<BufferSystem>
    {
        readonly Dictionary<string, Stack<GameObject>> free_ = new Dictionary<string, Stack<GameObject>>();
        readonly Dictionary<GameObject, string> lent_ = new Dictionary<GameObject, string>();

        public GameObject Lending(string name, Vector3 position)
        {
            GameObject g = null;
            if (free_.TryGetValue(name, out var stack)) while (stack.Count > 0 && g == null) g = stack.Pop();
            if (g == null)
            {
                g = new GameObject(name);
                g.transform.SetParent(transform, false);
            }
            g.transform.position = position;
            g.SetActive(true);
            lent_[g] = name;
            return g;
        }

        public void Return(GameObject g)
        {
            if (g == null || !lent_.TryGetValue(g, out var name)) return;
            lent_.Remove(g);
            g.SetActive(false);
            if (!free_.TryGetValue(name, out var stack)) free_[name] = stack = new Stack<GameObject>();
            stack.Push(g);
        }
    }
}
