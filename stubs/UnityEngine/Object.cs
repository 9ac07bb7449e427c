// Stand-in for Unity's Object, ScriptableObject and Resources (UnityEngine.CoreModule).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public partial class Object
    {
        static int s_NextId;
        [NonSerialized] internal readonly int m_InstanceID = ++s_NextId;
        [NonSerialized] internal bool m_Destroyed;
        [NonSerialized] string m_Name;

        public virtual string name { get => m_Name ?? ""; set => m_Name = value; }
        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() => m_InstanceID;
        public override int GetHashCode() => m_InstanceID;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !Alive(this);
        public override string ToString() => $"{name} ({GetType().FullName})";

        internal static bool Alive(Object o) => (object)o != null && !o.m_Destroyed;
        public static implicit operator bool(Object o) => Alive(o);
        public static bool operator ==(Object a, Object b)
        {
            if ((object)a == null) return !Alive(b);
            if ((object)b == null) return !Alive(a);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);

        // ---- Destroy ----
        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (!Alive(obj)) return;
            EngineLoop.s_Destroys.Add((obj, Time.s_Time + Math.Max(0f, t)));
        }
        public static void DestroyImmediate(Object obj) => DestroyNow(obj);
        /// <summary>
        /// The allowDestroyingAssets argument is ignored, so both overloads destroy the object
        /// straight away. Unity refuses to destroy an asset unless this argument is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => DestroyNow(obj);

        internal static void DestroyNow(Object obj)
        {
            if (!Alive(obj)) return;
            switch (obj)
            {
                case GameObject go: go.DestroyTree(); break;
                case Transform tr: DestroyNow(tr.gameObject); break;
                case Component c: c.DestroyComponent(); break;
                default: obj.m_Destroyed = true; obj.OnDestroyedInternal(); break;
            }
        }

        /// <summary>Called once when a non-GameObject object is destroyed (hook for stand-ins).</summary>
        internal virtual void OnDestroyedInternal() { }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go) go.transform.root.gameObject.m_Scene = SceneManagement.SceneManager.s_DontDestroy;
        }

        // ---- Find ----
        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T FindObjectOfType<T>(bool includeInactive) where T : Object => FindObjectsOfType<T>(includeInactive).FirstOrDefault();
        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
        public static Object FindObjectOfType(Type type, bool includeInactive) => FindObjectsOfType(type, includeInactive).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType<T>(false);
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object => Live(typeof(T), includeInactive).Cast<T>().ToArray();
        public static Object[] FindObjectsOfType(Type type) => FindObjectsOfType(type, false);
        public static Object[] FindObjectsOfType(Type type, bool includeInactive)
        {
            // Unity answers an array of the asked type, so `as T[]` works.
            var found = Live(type, includeInactive).ToArray();
            var typed = (Object[])Array.CreateInstance(type, found.Length);
            Array.Copy(found, typed, found.Length);
            return typed;
        }

        internal static IEnumerable<Object> Live(Type type, bool includeInactive)
        {
            foreach (var go in GameObject.s_All.ToArray())
            {
                if (go.m_Destroyed || !includeInactive && !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (var c in go.m_Components.ToArray())
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAssignableFrom(typeof(ScriptableObject)))
                foreach (var so in ScriptableObject.s_All.ToArray())
                    if (!so.m_Destroyed && type.IsInstanceOfType(so)) yield return so;
        }

        // ---- Instantiate ----
        public static Object Instantiate(Object original) => Clone(original, null, false, null);
        public static Object Instantiate(Object original, Transform parent) => Clone(original, parent, false, null);
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Clone(original, parent, instantiateInWorldSpace, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, null, false, (position, rotation));
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Clone(original, parent, false, (position, rotation));
        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Clone(original, parent, worldPositionStays, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, null, false, (position, rotation));
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Clone(original, parent, false, (position, rotation));

        static Object Clone(Object original, Transform parent, bool worldStays, (Vector3 pos, Quaternion rot)? place)
        {
            if (!Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var copy = original.CloneForInstantiate(new CloneMap());
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new CloneMap();
            var src = srcGo.transform;
            var root = srcGo.CloneShell(map);
            foreach (var pair in map.Pairs.ToArray()) pair.Value.CopyFrom(pair.Key, map);
            root.name = srcGo.name + "(Clone)";
            var rt = root.transform;
            if (place.HasValue)
            {
                rt.SetParent(parent, false);
                rt.SetPositionAndRotation(place.Value.pos, place.Value.rot);
            }
            else if (parent != null)
            {
                rt.SetParent(parent, false);
                if (worldStays) { rt.SetPositionAndRotation(src.position, src.rotation); }
            }
            else
            {
                rt.SetParent(null, false);
                rt.SetPositionAndRotation(src.position, src.rotation);
            }
            root.m_ActiveSelf = srcGo.m_ActiveSelf;
            if (root.activeInHierarchy) GameObject.Activate(root);
            return map.Get(original);
        }

        /// <summary>Copy of a non-GameObject object for Instantiate: a new instance with its fields copied (see CopyFields).</summary>
        internal virtual Object CloneForInstantiate(CloneMap map)
        {
            var copy = (Object)CloneMap.New(GetType());
            map.Add(this, copy);
            copy.CopyFrom(this, map);
            if (copy is ScriptableObject)
            {
                Messages.Call(copy, Messages.Of(GetType()).Awake);
                Messages.Call(copy, Messages.Of(GetType()).OnEnable);
            }
            return copy;
        }

        /// <summary>Copies this object's state from its original during Instantiate (see CloneMap).</summary>
        internal virtual void CopyFrom(Object original, CloneMap map) => CloneMap.CopyFields(original, this, map, typeof(Object));
    }

    /// <summary>
    /// Copies state for Instantiate. Game fields are copied when Unity would serialize them (public or [SerializeField]/[SerializeReference],
    /// not [NonSerialized]/readonly); fields declared in stand-in types are all copied unless [NonSerialized]. Objects inside the copied
    /// hierarchy are remapped to their copies; arrays, List&lt;T&gt;, dictionaries and [Serializable] classes are copied deeply, and so is what a
    /// [SerializeReference] field holds (any class: Unity serializes the graph by reference, so each copy gets its own); delegates are not copied.
    /// </summary>
    internal sealed class CloneMap
    {
        internal readonly Dictionary<Object, Object> Pairs = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
        readonly Dictionary<object, object> m_Refs = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
        static readonly object Skip = new object();
        static readonly Assembly s_Stubs = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        public void Add(Object from, Object to) => Pairs[from] = to;
        public Object Get(Object o) => o != null && Pairs.TryGetValue(o, out var c) ? c : o;

        internal static object New(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }

        static FieldInfo[] Fields(Type t, Type stop)
        {
            if (s_Fields.TryGetValue(t, out var r)) return r;
            var list = new List<FieldInfo>();
            for (var c = t; c != null && c != stop && c != typeof(object) && c != typeof(MonoBehaviour) && c != typeof(Behaviour) && c != typeof(Component) && c != typeof(Object) && c != typeof(ScriptableObject) && c != typeof(Transform) && c != typeof(GameObject); c = c.BaseType)
                foreach (var f in c.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsLiteral || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    bool stub = c.Assembly == s_Stubs;
                    if (!stub && (f.IsInitOnly || !f.IsPublic && !f.IsDefined(typeof(SerializeField)) && !f.IsDefined(typeof(SerializeReference)))) continue;
                    list.Add(f);
                }
            return s_Fields[t] = list.ToArray();
        }

        public static void CopyFields(object from, object to, CloneMap map, Type stop)
        {
            foreach (var f in Fields(from.GetType(), stop))
            {
                var v = map.Value(f.GetValue(from), f.DeclaringType.Assembly == s_Stubs, f.IsDefined(typeof(SerializeReference)));
                if (v != Skip) f.SetValue(to, v);
            }
        }

        object Value(object v, bool stub, bool byReference = false)
        {
            if (v == null) return null;
            if (v is Object o) return Get(o);
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal) return v;
            if (v is Delegate || t.IsPointer) return Skip;
            if (t.IsValueType)
            {
                if (t.Assembly == s_Stubs && t.Namespace == "UnityEngine" || Plain(t)) return v;
                var box = RuntimeHelpers.GetUninitializedObject(t);
                CopyFields(v, box, this, typeof(ValueType));
                return box;
            }
            if (m_Refs.TryGetValue(v, out var done)) return done;
            if (t.IsArray)
            {
                var a = (Array)v;
                if (a.Rank != 1) return a.Clone();
                var n = Array.CreateInstance(t.GetElementType(), a.Length);
                m_Refs[v] = n;
                for (int i = 0; i < a.Length; i++) { var e = Value(a.GetValue(i), stub, byReference); if (e != Skip) n.SetValue(e, i); }
                return n;
            }
            if (t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(List<>) || t.GetGenericTypeDefinition() == typeof(Dictionary<,>) || stub && v is IEnumerable && t.Namespace == "System.Collections.Generic"))
            {
                if (t.GetGenericTypeDefinition() != typeof(List<>) && !stub) return Skip;
                if (v is IDictionary d)
                {
                    var nd = (IDictionary)Activator.CreateInstance(t);
                    m_Refs[v] = nd;
                    foreach (DictionaryEntry e in d) nd[Value(e.Key, stub)] = Value(e.Value, stub);
                    return nd;
                }
                if (v is IList l)
                {
                    var nl = (IList)Activator.CreateInstance(t);
                    m_Refs[v] = nl;
                    foreach (var e in l) { var x = Value(e, stub, byReference); nl.Add(x == Skip ? null : x); }
                    return nl;
                }
                return stub ? v : Skip;
            }
            bool serializable = (byReference || t.IsDefined(typeof(SerializableAttribute), false)) && t.Namespace?.StartsWith("System") != true;
            if (!serializable) return stub ? v : Skip;
            var copy = New(t);
            m_Refs[v] = copy;
            CopyFields(v, copy, this, typeof(object));
            return copy;
        }

        static readonly Dictionary<Type, bool> s_Plain = new Dictionary<Type, bool>();
        static bool Plain(Type t)
        {
            if (s_Plain.TryGetValue(t, out var p)) return p;
            s_Plain[t] = true;
            p = t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .All(f => f.FieldType.IsPrimitive || f.FieldType.IsEnum || f.FieldType == typeof(string) || f.FieldType.IsValueType && f.FieldType != t && Plain(f.FieldType));
            return s_Plain[t] = p;
        }
    }

    public class ScriptableObject : Object
    {
        internal static readonly List<ScriptableObject> s_All = new List<ScriptableObject>();
        public ScriptableObject() { s_All.Add(this); }
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)CloneMap.New(type);
            SerializedDefaults.Fill(so);
            Messages.Call(so, Messages.Of(type).Awake);
            Messages.Call(so, Messages.Of(type).OnEnable);
            return so;
        }
        public static ScriptableObject CreateInstance(string className)
        {
            var t = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className)).FirstOrDefault(x => x != null);
            return t == null ? null : CreateInstance(t);
        }
        internal override void OnDestroyedInternal()
        {
            Messages.Call(this, Messages.Of(GetType()).OnDisable);
            Messages.Call(this, Messages.Of(GetType()).OnDestroy);
            s_All.Remove(this);
        }
    }

    public static partial class Resources
    {
        static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();
        /// <summary>Stand-in entry (no Resources folder exists): the host gives the asset found at a path.</summary>
        public static void Register(string path, Object asset) => s_Assets[path] = asset;
        public static Object Load(string path) => s_Assets.TryGetValue(path, out var a) && a ? a : null;
        public static T Load<T>(string path) where T : Object => Load(path) as T;
        public static Object Load(string path, Type systemTypeInstance) => systemTypeInstance.IsInstanceOfType(Load(path)) ? Load(path) : null;
        /// <summary>
        /// Both LoadAll overloads always return an empty array, even for paths given to Register.
        /// Unity instead returns every asset found at the path in a Resources folder.
        /// </summary>
        public static T[] LoadAll<T>(string path) where T : Object => new T[0];
        public static Object[] LoadAll(string path) => new Object[0];
        public static Object[] FindObjectsOfTypeAll(Type type) => Object.Live(type, true).ToArray();
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Object.Live(typeof(T), true).Cast<T>().ToArray();
    }
}
