// Stand-in for Unity's GameObject, Component and Behaviour (UnityEngine.CoreModule).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed partial class GameObject : Object
    {
        internal static readonly List<GameObject> s_All = new List<GameObject>();
        [ThreadStatic] internal static GameObject s_Constructing;
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal Scene m_Scene;
        internal Transform m_Transform;
        /// <summary>Hook for stand-ins: called once when this GameObject is destroyed (after OnDestroy of its components).</summary>
        internal Action m_OnDestroyed;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, typeof(Transform), true) { }
        public GameObject(string name, params Type[] components) : this(name, typeof(Transform), true)
        {
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, Type transformType, bool activeSelf)
        {
            this.name = name;
            m_ActiveSelf = activeSelf;
            m_Scene = SceneManager.s_Current;
            s_All.Add(this);
            if (s_All.Count > 64 && s_All.Count % 64 == 0) s_All.RemoveAll(g => g.m_Destroyed);
            m_Transform = (Transform)CreateComponent(transformType);
        }

        public GameObject gameObject => this;
        public Transform transform => m_Transform;
        /// <summary>
        /// Any string is accepted in this stub; Unity throws a UnityException when the tag is not
        /// defined in the Tag Manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// No range check here; Unity accepts only layers 0 to 31 and logs an error for any other
        /// value.
        /// </summary>
        public int layer { get; set; }
        public bool isStatic { get; set; }
        public Scene scene => m_Transform.root.gameObject.m_Scene;
        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy
        {
            get
            {
                for (var t = m_Transform; t != null; t = t.m_Parent) if (!t.gameObject.m_ActiveSelf) return false;
                return true;
            }
        }
        /// <summary>
        /// A plain string comparison in this stub; Unity also logs an error when the tag is not
        /// defined.
        /// </summary>
        public bool CompareTag(string tag) => this.tag == tag;

        public void SetActive(bool value)
        {
            // A destroyed GameObject silently ignores the call here, where Unity throws a
            // MissingReferenceException.
            if (m_ActiveSelf == value || m_Destroyed) return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            bool now = activeInHierarchy;
            if (was == now) return;
            if (now) Activate(this); else Deactivate(this);
        }

        internal static void Activate(GameObject go)
        {
            if (go.m_Destroyed || !go.activeInHierarchy) return;
            foreach (var c in go.m_Components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (c.m_Destroyed) continue;
                c.DoAwake();
                c.RefreshEnabled();
            }
            foreach (var ch in go.m_Transform.m_Children.ToArray()) Activate(ch.gameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var c in go.m_Components.ToArray()) if (!c.m_Destroyed) c.RefreshEnabled();
            foreach (var ch in go.m_Transform.m_Children.ToArray()) Deactivate(ch.gameObject);
        }

        internal Component CreateComponent(Type type)
        {
            var prev = s_Constructing;
            s_Constructing = this;
            try
            {
                var c = (Component)CloneMap.New(type);
                SerializedDefaults.Fill(c);
                c.m_GameObject = this;
                m_Components.Add(c);
                return c;
            }
            finally { s_Constructing = prev; }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType)
        {
            if (m_Destroyed) return null;
            if (componentType == null || componentType.IsAbstract || !typeof(Component).IsAssignableFrom(componentType))
            {
                Debug.LogError($"AddComponent asking for invalid type {componentType}");
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(componentType)) return Transform.Replace(this, componentType);
            foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var r in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (r != null && !r.IsAbstract && GetComponent(r) == null) AddComponent(r);
            var c = CreateComponent(componentType);
            if (activeInHierarchy)
            {
                c.DoAwake();
                c.RefreshEnabled();
            }
            return c;
        }

        // ---- GetComponent family ----
        public T GetComponent<T>()
        {
            foreach (var c in m_Components) if (c is T t && !c.m_Destroyed) return t;
            return default;
        }
        public Component GetComponent(Type type)
        {
            foreach (var c in m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public Component GetComponent(string type) => m_Components.FirstOrDefault(c => !c.m_Destroyed && c.GetType().Name == type);
        public bool TryGetComponent<T>(out T component) => (component = GetComponent<T>()) != null;
        public bool TryGetComponent(Type type, out Component component) => (component = GetComponent(type)) != null;
        public T[] GetComponents<T>() => m_Components.Where(c => !c.m_Destroyed).OfType<T>().ToArray();
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }
        public Component[] GetComponents(Type type) => m_Components.Where(c => !c.m_Destroyed && type.IsInstanceOfType(c)).ToArray();
        public void GetComponents(Type type, List<Component> results) { results.Clear(); results.AddRange(GetComponents(type)); }

        /// <summary>
        /// Without includeInactive, objects switched off (and what lies below them) are skipped; the search stays in the
        /// subtree, so a parent above it that is inactive does not hide it (the game finds parts of objects it builds
        /// under an inactive container, e.g. DungeonGenerator's floor).
        /// </summary>
        internal static void Collect<T>(GameObject go, bool includeInactive, List<T> res, bool firstOnly)
        {
            if (!includeInactive && !go.activeSelf) return;
            foreach (var c in go.m_Components)
                if (c is T t && !c.m_Destroyed) { res.Add(t); if (firstOnly) return; }
            foreach (var ch in go.m_Transform.m_Children)
            {
                Collect(ch.gameObject, includeInactive, res, firstOnly);
                if (firstOnly && res.Count > 0) return;
            }
        }
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            var l = new List<T>();
            Collect(this, includeInactive, l, true);
            return l.Count > 0 ? l[0] : default;
        }
        public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);
        public Component GetComponentInChildren(Type type, bool includeInactive) => GetComponentsInChildren(type, includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var l = new List<T>();
            Collect(this, includeInactive, l, false);
            return l.ToArray();
        }
        public void GetComponentsInChildren<T>(List<T> results) => GetComponentsInChildren(false, results);
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); Collect(this, includeInactive, results, false); }
        public Component[] GetComponentsInChildren(Type type) => GetComponentsInChildren(type, false);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive) =>
            GetComponentsInChildren<Component>(includeInactive).Where(type.IsInstanceOfType).ToArray();

        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive)
        {
            for (var t = m_Transform; t != null; t = t.m_Parent)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }
        public Component GetComponentInParent(Type type) => GetComponentInParent(type, false);
        public Component GetComponentInParent(Type type, bool includeInactive)
        {
            for (var t = m_Transform; t != null; t = t.m_Parent)
                if (includeInactive || t.gameObject.activeInHierarchy)
                {
                    var c = t.gameObject.GetComponent(type);
                    if (c != null) return c;
                }
            return null;
        }


        // ---- find ----
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            var parts = name.Trim('/').Split('/');
            foreach (var go in s_All.ToArray())
            {
                if (go.m_Destroyed || go.name != parts[0] || !go.activeInHierarchy) continue;
                if (name.StartsWith("/") && go.m_Transform.m_Parent != null) continue;
                if (parts.Length == 1) return go;
                var t = go.m_Transform.Find(string.Join("/", parts.Skip(1)));
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }
        public static GameObject FindWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
        /// <summary>
        /// An undefined tag yields an empty array here, and FindWithTag then gives null; Unity
        /// throws a UnityException for a tag that is not defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            s_All.Where(g => !g.m_Destroyed && g.tag == tag && g.activeInHierarchy).ToArray();

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            // Cylinder gets a MeshCollider in this stub, whereas Unity gives it a CapsuleCollider.
            // Each part is added only if a class of that name exists in this assembly, and no mesh
            // or material is assigned here.
            string collider = type switch
            {
                PrimitiveType.Sphere => "SphereCollider",
                PrimitiveType.Capsule => "CapsuleCollider",
                PrimitiveType.Cube => "BoxCollider",
                _ => "MeshCollider",
            };
            foreach (var n in new[] { "MeshFilter", "MeshRenderer", collider })
            {
                var t = typeof(GameObject).Assembly.GetType("UnityEngine." + n);
                if (t != null) go.AddComponent(t);
            }
            return go;
        }

        internal GameObject CloneShell(CloneMap map, Transform parent = null)
        {
            var go = new GameObject(name, m_Transform.GetType(), false) { tag = tag, layer = layer, isStatic = isStatic };
            map.Add(this, go);
            map.Add(m_Transform, go.m_Transform);
            foreach (var c in m_Components.Skip(1))
                if (!c.m_Destroyed) map.Add(c, go.CreateComponent(c.GetType()));
            if (parent != null)
            {
                go.m_Transform.SetParent(parent, false);
                go.m_ActiveSelf = m_ActiveSelf;
            }
            foreach (var ch in m_Transform.m_Children.ToArray())
                if (!ch.m_Destroyed) ch.gameObject.CloneShell(map, go.m_Transform);
            return go;
        }

        internal override void CopyFrom(Object original, CloneMap map) { }

        internal void DestroyTree()
        {
            if (m_Destroyed) return;
            var all = m_Transform.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToArray();
            foreach (var go in all)
                foreach (var c in go.m_Components.ToArray())
                    if (c.m_EnabledCalled) { c.m_EnabledCalled = false; c.OnDisableInternal(); }
            foreach (var go in all)
                foreach (var c in go.m_Components.ToArray())
                    if (!c.m_Destroyed && c.m_Awoken) c.OnDestroyInternal();
            foreach (var go in all)
            {
                foreach (var c in go.m_Components) c.m_Destroyed = true;
                go.m_Destroyed = true;
            }
            m_Transform.m_Parent?.m_Children.Remove(m_Transform);
            foreach (var go in all) if (go.m_OnDestroyed != null) EngineLoop.Safe(go.m_OnDestroyed);
        }
    }

    public partial class Component : Object
    {
        [NonSerialized] internal GameObject m_GameObject;
        [NonSerialized] internal bool m_Awoken, m_EnabledCalled;

        public Component() { m_GameObject = GameObject.s_Constructing; }

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject?.m_Transform;
        public string tag { get => m_GameObject.tag; set => m_GameObject.tag = value; }
        public override string name
        {
            get => m_GameObject != null ? m_GameObject.name : base.name;
            set { if (m_GameObject != null) m_GameObject.name = value; else base.name = value; }
        }
        public bool CompareTag(string tag) => m_GameObject.tag == tag;

        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public Component GetComponent(Type type) => m_GameObject.GetComponent(type);
        public Component GetComponent(string type) => m_GameObject.GetComponent(type);
        public bool TryGetComponent<T>(out T component) => m_GameObject.TryGetComponent(out component);
        public bool TryGetComponent(Type type, out Component component) => m_GameObject.TryGetComponent(type, out component);
        public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
        public void GetComponents<T>(List<T> results) => m_GameObject.GetComponents(results);
        public Component[] GetComponents(Type type) => m_GameObject.GetComponents(type);
        public void GetComponents(Type type, List<Component> results) => m_GameObject.GetComponents(type, results);
        public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => m_GameObject.GetComponentInChildren<T>(includeInactive);
        public Component GetComponentInChildren(Type type) => m_GameObject.GetComponentInChildren(type, false);
        public Component GetComponentInChildren(Type type, bool includeInactive) => m_GameObject.GetComponentInChildren(type, includeInactive);
        public T[] GetComponentsInChildren<T>() => m_GameObject.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
        public void GetComponentsInChildren<T>(List<T> results) => m_GameObject.GetComponentsInChildren(false, results);
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) => m_GameObject.GetComponentsInChildren(includeInactive, results);
        public Component[] GetComponentsInChildren(Type type) => m_GameObject.GetComponentsInChildren(type, false);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive) => m_GameObject.GetComponentsInChildren(type, includeInactive);
        public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive) => m_GameObject.GetComponentInParent<T>(includeInactive);
        public Component GetComponentInParent(Type type) => m_GameObject.GetComponentInParent(type, false);
        public Component GetComponentInParent(Type type, bool includeInactive) => m_GameObject.GetComponentInParent(type, includeInactive);

        // ---- lifecycle hooks for stand-in components (MonoBehaviour turns them into messages) ----
        internal virtual bool IsEnabledInternal => true;
        /// <summary>First time the GameObject is active in the hierarchy with this component on it.</summary>
        internal virtual void OnAwakeInternal() { }
        /// <summary>Component became awake, enabled and active in hierarchy.</summary>
        internal virtual void OnEnableInternal() { }
        /// <summary>Component stopped being enabled/active (also before destruction).</summary>
        internal virtual void OnDisableInternal() { }
        /// <summary>Component is being destroyed (only if it was awoken).</summary>
        internal virtual void OnDestroyInternal() { }

        internal void DoAwake()
        {
            if (m_Awoken) return;
            m_Awoken = true;
            OnAwakeInternal();
        }

        internal void RefreshEnabled()
        {
            bool want = !m_Destroyed && m_Awoken && IsEnabledInternal && m_GameObject != null && !m_GameObject.m_Destroyed && m_GameObject.activeInHierarchy;
            if (want == m_EnabledCalled) return;
            m_EnabledCalled = want;
            if (want) OnEnableInternal(); else OnDisableInternal();
        }

        internal void DestroyComponent()
        {
            if (this is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
            if (m_EnabledCalled) { m_EnabledCalled = false; OnDisableInternal(); }
            if (m_Awoken) OnDestroyInternal();
            m_Destroyed = true;
            m_GameObject.m_Components.Remove(this);
        }
    }

    public partial class Behaviour : Component
    {
        [NonSerialized] internal bool m_Enabled = true;
        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (m_GameObject != null) RefreshEnabled();
            }
        }
        public bool isActiveAndEnabled => m_Enabled && m_GameObject != null && m_Awoken && m_GameObject.activeInHierarchy;
        internal override bool IsEnabledInternal => m_Enabled;
        internal override void CopyFrom(Object original, CloneMap map)
        {
            base.CopyFrom(original, map);
            m_Enabled = ((Behaviour)original).m_Enabled;
        }
    }
}
