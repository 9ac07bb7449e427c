using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace RenriRia.AddressableAssets
{
    /// <summary>
    /// The asset loader behind Toybox. No assets are shipped, so a key gives:
    /// - the object the host registers for it (Register), else a blank placeholder prefab: a GameObject named by the
    ///   key's last segment, carrying the game's component class of that name if there is one (and the
    ///   component a caller asks for), whose null serialized references to GameObjects/components are filled
    ///   with blank child objects of those types (a GameObject field carries the game's component class that
    ///   the field's name names, by the same rule as the key; a pool named <class>Pool holds a template carrying that class) and whose null serialized data (strings, lists, arrays,
    ///   [Serializable] classes) gets empty values, as Unity deserializes a prefab;
    /// - for other assets: the one the host registers for the key (Register), else a blank instance of a ScriptableObject type, an empty TextAsset, a Material with a blank shader (as a material asset always has one), a silent one-second AudioClip, a blank sprite (an image), else null.
    /// Prefab assets sit under an inactive holder, so their components only wake in the copies Create makes; a
    /// palette's blank prefabs sit there too, not under the palette.
    /// Scenes are the ones the host registers with SceneManager.Register(key, build); labels carry the assets it registers (RegisterLabel).
    /// </summary>
    public class Addressables
    {
        const int FillDepth = 3;
        // Pages and modals nest their widgets deeper than other prefabs: theirs are filled this many levels further.
        const int PageExtraDepth = 2;
        static readonly Dictionary<string, Func<GameObject>> factories_ = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, Object> assets_ = new Dictionary<string, Object>();
        static Dictionary<string, Type> classes_;
        static readonly Dictionary<Type, Type> concretes_ = new Dictionary<Type, Type>();
        static readonly Dictionary<Type, Action<Component>> setups_ = new Dictionary<Type, Action<Component>>();
        static readonly Dictionary<string, Object[]> labels_ = new Dictionary<string, Object[]>();
        static readonly Dictionary<string, Object> objects_ = new Dictionary<string, Object>();
        static GameObject holder_;

        static Addressables()
        {
            // The Utage prefab (the scene's scenario engine, ScenarioPlayer.Reload): the engine with the game's custom
            // commands, playing the scenario sheets of the content pack (scenario/<sheet>.tsv, tab-separated).
            Register("Utage/Utage", () =>
            {
                var engine = new GameObject("Utage", typeof(Utage.AdvEngine), typeof(Quabetro.Scenario.ScenarioCommandManager)).GetComponent<Utage.AdvEngine>();
                var files = RogueFileSystem.Instance;
                foreach (var path in files.GetFiles().Where(v => v.StartsWith("scenario/") && v.EndsWith(".tsv")))
                    engine.LoadScenario(Game.IFileSystemExtension.ReadAllText(files, path), System.IO.Path.GetFileNameWithoutExtension(path));
                return engine.gameObject;
            });
        }

        /// <summary>
        /// Lets the host give the object of a key: the factory makes a fresh one for each Create, and one
        /// kept as the asset for Load.
        /// </summary>
        public static void Register(string key, Func<GameObject> factory)
        {
            factories_[key] = factory;
            assets_.Remove(key);
        }

        /// <summary>
        /// Lets the host give an asset that is not a GameObject (a behaviour tree, a timeline, a signal) under its key:
        /// Load and LoadAsync of its type give it, the same object each time, as an asset is.
        /// </summary>
        public static void Register(string key, Object asset) => objects_[key] = asset;

        /// <summary>Lets the host give the assets that carry a label.</summary>
        public static void RegisterLabel(string label, params Object[] assets) => labels_[label] = assets;

        /// <summary>
        /// Lets the host give what a component of that class carries on a prefab beyond blanks (its settings,
        /// the components beside it): setup runs on each such component of a placeholder, once its fields are filled.
        /// </summary>
        public static void Prepare<T>(Action<T> setup) where T : Component => setups_[typeof(T)] = c => setup((T)c);

        public static void Release(GameObject obj)
        {
            if (obj) Object.Destroy(obj);
        }

#pragma warning disable 1998
        public async UniTask<GameObject> Create(string key, CancellationToken token, Transform parent = null)
        {
            token.ThrowIfCancellationRequested();
            return instantiate(key, null, parent);
        }

        public async UniTask<T> Create<T>(string key, CancellationToken token, Transform parent = null) where T : Component
        {
            token.ThrowIfCancellationRequested();
            return instantiate(key, typeof(T), parent).GetComponent<T>();
        }

        public async UniTask<T> LoadAsync<T>(string key, CancellationToken token)
        {
            token.ThrowIfCancellationRequested();
            return Load<T>(key);
        }

        public async UniTask<IList<T>> LoadAssets<T>(IEnumerable<string> keys, CancellationToken token)
        {
            token.ThrowIfCancellationRequested();
            return keys.Select(Load<T>).ToList();
        }

        /// <summary>The assets of that type the host registered under the label (RegisterLabel); none for other labels.</summary>
        public async UniTask<IList<T>> LoadAssetsByLabel<T>(string label, CancellationToken token)
        {
            token.ThrowIfCancellationRequested();
            return labels_.TryGetValue(label, out var assets) ? assets.OfType<T>().ToList() : new List<T>();
        }
#pragma warning restore 1998

        public UniTask<IList<T>> LoadAssetsByLabelOneByOne<T>(string label, CancellationToken token) => LoadAssetsByLabel<T>(label, token);

        public T Load<T>(string key)
        {
            var t = typeof(T);
            if (t == typeof(GameObject)) return (T)(object)prefab(key, null);
            if (typeof(Component).IsAssignableFrom(t)) return (T)(object)prefab(key, t).GetComponent(t);
            if (objects_.TryGetValue(key, out var registered) && registered is T found) return found;
            if (!typeof(Object).IsAssignableFrom(t) || t.IsAbstract) return default;
            if (!assets_.TryGetValue(key + "\n" + t.FullName, out var asset))
            {
                asset = typeof(ScriptableObject).IsAssignableFrom(t) ? ScriptableObject.CreateInstance(t)
                    : t == typeof(TextAsset) ? new TextAsset() : t == typeof(Material) ? new Material(Shader.Find("Blank"))
                    : t == typeof(AudioClip) ? AudioClip.Create(lastSegment(key), 44100, 1, 44100, false)
                    : t == typeof(Sprite) ? Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.one / 2) : null;
                if (asset) asset.name = lastSegment(key);
                assets_[key + "\n" + t.FullName] = asset;
            }
            return asset is T a ? a : default;
        }

        /// <summary>
        /// Loads the scene that the host registered under the key (SceneManager.Register); the default scene
        /// when there is none (the load error is logged).
        /// </summary>
        public async UniTask<Scene> LoadScene(string key, CancellationToken token, LoadSceneMode mode, bool activate, int priority)
        {
            Scene loaded = default;
            UnityEngine.Events.UnityAction<Scene, LoadSceneMode> onLoaded = (s, m) => { if (s.name == key) loaded = s; };
            SceneManager.sceneLoaded += onLoaded;
            try
            {
                SceneManager.LoadScene(key, mode);
                for (int i = 0; i < 2 && !loaded.IsValid(); i++) await UniTask.NextFrame(PlayerLoopTiming.Update, token);
            }
            finally { SceneManager.sceneLoaded -= onLoaded; }
            return loaded;
        }

        static string lastSegment(string key) => key.Substring(key.LastIndexOf('/') + 1);

        static GameObject instantiate(string key, Type need, Transform parent)
        {
            if (!factories_.TryGetValue(key, out var factory)) return Object.Instantiate(prefab(key, need), parent);
            var go = factory();
            go.transform.SetParent(parent, false);
            return ensure(go, need);
        }

        static GameObject ensure(GameObject go, Type need)
        {
            if (need != null && need != typeof(GameObject) && go.GetComponent(need) == null && concrete(need) is Type c) fill(go.AddComponent(c), 0);
            return go;
        }

        /// <summary>
        /// A new blank placeholder of the key (see the class summary), with a component of type need (if given) on its
        /// root; a host factory may complete it with what the code needs of the asset.
        /// </summary>
        public static GameObject Blank(string key, Type need = null)
        {
            var go = new GameObject(lastSegment(key));
            // Prefabs under Ui/ and Debug/ (debug panels) are uGUI prefabs, rooted on a RectTransform; their blank children follow (value).
            if (key.StartsWith("Ui/") || key.StartsWith("Debug/")) go.AddComponent<RectTransform>();
            go.transform.SetParent(holder(), false);
            var named = classNamed(lastSegment(key));
            var page = typeof(Page).IsAssignableFrom(named) || typeof(Modal).IsAssignableFrom(named);
            if (named != null) fill(go.AddComponent(named), page ? -PageExtraDepth : 0);
            // Pages and modals play their Open/Close states on a UIPlayable (Page/Modal.DoAnimation); a blank one ends them at once.
            if (page) go.AddComponent<UIPlayable>();
            return ensure(go, need);
        }

        /// <summary>The prefab asset of the key, with a component of type need (if given) on its root.</summary>
        static GameObject prefab(string key, Type need)
        {
            if (!(assets_.TryGetValue(key, out var asset) && asset is GameObject go && go))
            {
                go = factories_.TryGetValue(key, out var factory) ? factory() : Blank(key);
                go.transform.SetParent(holder(), false);
                assets_[key] = go;
            }
            ensure(go, need);
            // A palette (Tiled/Palette/...) lists prefabs: its blank prefabs are assets of their own, not children that
            // the palette's copies would wake (markers, gimmicks).
            if (key.StartsWith("Tiled/Palette/"))
                while (go.transform.childCount > 0) go.transform.GetChild(0).SetParent(holder_.transform, false);
            return go;
        }

        static Transform holder()
        {
            if (!holder_)
            {
                holder_ = new GameObject("Addressables");
                holder_.SetActive(false);
                Object.DontDestroyOnLoad(holder_);
            }
            return holder_.transform;
        }

        /// <summary>The game's component class with this name (first by full name), or null.</summary>
        static Type classNamed(string name)
        {
            classes_ ??= typeof(Addressables).Assembly.GetTypes()
                .Where(v => !v.IsAbstract && !v.IsGenericType && typeof(Component).IsAssignableFrom(v))
                .GroupBy(v => v.Name).ToDictionary(g => g.Key, g => g.OrderBy(v => v.FullName, StringComparer.Ordinal).First());
            return classes_.TryGetValue(name, out var t) ? t : null;
        }

        static Type pooled(string name)
        {
            var n = name.TrimEnd('_');
            return n.Length > 4 && n.EndsWith("Pool") ? classNamed(char.ToUpperInvariant(n[0]) + n.Substring(1, n.Length - 5)) : null;
        }

        /// <summary>The type itself, or for an abstract one a concrete subclass: one that declares nothing of its own if any, else the first by name.</summary>
        static Type concrete(Type t)
        {
            if (!t.IsAbstract) return t;
            if (concretes_.TryGetValue(t, out var found)) return found;
            var subs = new[] { t.Assembly, typeof(Addressables).Assembly }.Distinct().SelectMany(a => a.GetTypes())
                .Where(v => !v.IsAbstract && !v.IsGenericType && t.IsAssignableFrom(v)).OrderBy(v => v.FullName, StringComparer.Ordinal).ToList();
            return concretes_[t] = subs.FirstOrDefault(v => v.GetMembers(BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static)
                       .All(m => m is ConstructorInfo)) ?? subs.FirstOrDefault();
        }

        static bool serialized(FieldInfo f) => !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute))
                                               && (f.IsPublic || f.IsDefined(typeof(SerializeField)) || f.IsDefined(typeof(SerializeReference)));

        /// <summary>Fills the null serialized fields of a component on a placeholder (see the class summary).</summary>
        static void fill(Component owner, int depth)
        {
            if (!owner) return;
            fillFields(owner, owner.GetType(), owner.transform, depth);
            if (setups_.TryGetValue(owner.GetType(), out var setup)) setup(owner);
        }

        static void fillFields(object target, Type type, Transform parent, int depth)
        {
            for (var c = type; c != null && c != typeof(MonoBehaviour) && c != typeof(Behaviour) && c != typeof(Component) && c != typeof(object); c = c.BaseType)
                foreach (var f in c.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!serialized(f)) continue;
                    var v = f.GetValue(target);
                    // The engine gives a new component empty lists and arrays; a prefab's lists of objects hold one blank object.
                    if (v is Object o ? !o : v == null || v is IList { Count: 0 } && refersToObjects(f.FieldType))
                    {
                        var blank = value(f.FieldType, f.Name, parent, depth);
                        if (blank != null) f.SetValue(target, blank);
                    }
                    // A [Serializable] struct of the game's is part of its owner: its own fields are filled in place (an engine struct's
                    // references, e.g. a Selectable's explicit navigation, stay empty as in a new component).
                    else if (f.FieldType.IsValueType && !f.FieldType.IsPrimitive && !f.FieldType.IsEnum && f.FieldType.IsDefined(typeof(SerializableAttribute), false)
                             && f.FieldType.Assembly == typeof(Addressables).Assembly)
                    {
                        fillFields(v, f.FieldType, parent, depth);
                        f.SetValue(target, v);
                    }
                    // So is a [Serializable] class of the game's that the engine gave the new component (as value makes one).
                    else if (v != null && f.FieldType.IsClass && f.FieldType.Assembly == typeof(Addressables).Assembly && !(v is Object)
                             && f.FieldType.IsDefined(typeof(SerializableAttribute), false) && depth < FillDepth)
                        fillFields(v, f.FieldType, parent, depth + 1);
                    // A struct's Group holds the parts after it (a price's text and icon), so that hiding the group hides them.
                    if (target is ValueType && f.Name == "Group" && f.GetValue(target) is GameObject group) parent = group.transform;
                }
        }

        /// <summary>
        /// The parent's "Column" child, whose vertical layout group stacks what it holds: over all of the parent, in a modal
        /// over its right half (a dialog stands out from the page below it).
        /// </summary>
        public static Transform Column(Transform parent)
        {
            var column = parent.Find("Column");
            if (column) return column;
            var rect = (RectTransform)new GameObject("Column", typeof(RectTransform), typeof(UnityEngine.UI.VerticalLayoutGroup)).transform;
            rect.SetParent(parent, false);
            var left = parent.GetComponentInParent<Modal>(true) ? 0.5f : 0f;
            (rect.anchorMin, rect.anchorMax, rect.sizeDelta) = (new Vector2(left, 0f), Vector2.one, Vector2.zero);
            return rect;
        }

        static bool holdsColumn(Transform t) => t.name != "Column" && t.GetComponentsInChildren<Transform>(true).Any(c => c.name == "Column");

        static bool refersToObjects(Type t) =>
            typeof(Object).IsAssignableFrom(t.IsArray ? t.GetElementType() : t.IsGenericType ? t.GetGenericArguments()[0] : t);

        /// <summary>A blank value of a serialized field's type, or null for none (assets, interfaces, too deep).</summary>
        static object value(Type t, string name, Transform parent, int depth)
        {
            if (t == typeof(string)) return "";
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                if (depth >= FillDepth || concrete(t) is not Type c) return null;
                var child = new GameObject(name);
                if (parent is RectTransform) child.AddComponent<RectTransform>();
                child.transform.SetParent(parent, false);
                // A GameObject field named like a game component class (e.g. Palette.FigureMarker) holds a prefab carrying it:
                // an asset, not a part of the owner, so it sits under the inactive holder.
                if (t == typeof(GameObject) && classNamed(name.TrimEnd('_')) is Type named)
                {
                    child.transform.SetParent(holder(), false);
                    fill(child.AddComponent(named), depth + 1);
                }
                // A pool named after a game component class (e.g. PartyStatusView.figureFaceIconPool_) clones a template carrying it.
                if (t == typeof(PoolBehaviour) && pooled(name) is Type item) fill(child.AddComponent(item), depth + 1);
                if (t == typeof(GameObject)) return child;
                var component = child.GetComponent(c) ?? child.AddComponent(c);
                // A uGUI Image is drawn over by a child image (its fill or mask, e.g. FigureFaceIcon.lifeImage_'s mask).
                if (t == typeof(UnityEngine.UI.Image)) new GameObject(name + "Mask", typeof(RectTransform), typeof(UnityEngine.UI.Image)).transform.SetParent(child.transform, false);
                // Blank art takes no clicks: no scene stacks its art over the widgets at its parent's centre, as the blanks stand; a
                // selectable's own blanks (its label) take the clicks that its graphic would.
                if (!parent.GetComponentInParent<UnityEngine.UI.Selectable>(true))
                    foreach (var graphic in child.GetComponentsInChildren<UnityEngine.UI.Graphic>(true)) graphic.raycastTarget = false;
                // A button (a selectable) or a pool's template stands in its owner's column, as a prefab's layout group holds
                // them: the buttons and the copies there stack top to bottom, each in its own place on screen.
                if (parent is RectTransform && (component is UnityEngine.UI.Selectable || child.GetComponent<PoolBehaviour>()))
                    child.transform.SetParent(Column(parent), false);
                fill(component, depth + 1);
                // A panel holding such a column stands right of the ones before it.
                if (child.transform.parent == parent && child.transform is RectTransform panel && holdsColumn(panel))
                    panel.anchoredPosition += new Vector2(panel.rect.width * parent.Cast<Transform>().TakeWhile(t => t != panel).Count(holdsColumn), 0f);
                return component;
            }
            if (t.IsArray && t.GetArrayRank() == 1)
            {
                var e = value(t.GetElementType(), name, parent, depth);
                var array = Array.CreateInstance(t.GetElementType(), e is Object ? 1 : 0);
                if (e is Object) array.SetValue(e, 0);
                return array;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                if (value(t.GetGenericArguments()[0], name, parent, depth) is Object e) list.Add(e);
                return list;
            }
            if (t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
                && t.IsDefined(typeof(SerializableAttribute), false) && depth < FillDepth && t.GetConstructor(Type.EmptyTypes) != null)
            {
                var data = Activator.CreateInstance(t);
                fillFields(data, t, parent, depth + 1);
                return data;
            }
            return null;
        }
    }
}
