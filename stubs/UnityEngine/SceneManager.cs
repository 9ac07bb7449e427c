// Stand-in for Unity's SceneManager, Scene and LoadSceneMode (UnityEngine.SceneManagement).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene : IEquatable<Scene>
    {
        internal int m_Handle;
        internal Scene(int handle) { m_Handle = handle; }
        public int handle => m_Handle;
        public string name => SceneManager.s_Names.TryGetValue(m_Handle, out var n) ? n : null;
        public int buildIndex => name == null ? -1 : SceneManager.s_Order.IndexOf(name);
        public bool isLoaded => SceneManager.s_Loaded.Contains(m_Handle);
        public bool IsValid() => m_Handle != 0;
        /// <summary>
        /// Unity throws for a scene that is not loaded, while this stub returns whatever live root
        /// objects still carry the handle, which is often none.
        /// </summary>
        public GameObject[] GetRootGameObjects()
        {
            int h = m_Handle;
            return GameObject.s_All.Where(g => !g.m_Destroyed && g.m_Transform.m_Parent == null && g.m_Scene.m_Handle == h).ToArray();
        }
        public static bool operator ==(Scene a, Scene b) => a.m_Handle == b.m_Handle;
        public static bool operator !=(Scene a, Scene b) => a.m_Handle != b.m_Handle;
        public bool Equals(Scene other) => m_Handle == other.m_Handle;
        public override bool Equals(object other) => other is Scene s && Equals(s);
        public override int GetHashCode() => m_Handle;
    }

    /// <summary>
    /// Scenes are rebuilt by code: the host registers a builder per scene name with Register. LoadScene destroys the objects of
    /// the loaded scenes (Single mode; DontDestroyOnLoad objects stay) and runs the builder at the start of the next frame.
    /// </summary>
    public static class SceneManager
    {
        internal static readonly Dictionary<int, string> s_Names = new Dictionary<int, string> { [1] = "Main", [2] = "DontDestroyOnLoad" };
        internal static readonly List<string> s_Order = new List<string>();
        internal static readonly HashSet<int> s_Loaded = new HashSet<int> { 1, 2 };
        static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
        static readonly List<(string name, LoadSceneMode mode)> s_Pending = new List<(string, LoadSceneMode)>();
        static int s_NextHandle = 3;
        internal static Scene s_Current = new Scene(1);
        internal static readonly Scene s_DontDestroy = new Scene(2);
        static Scene s_Active = new Scene(1);

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>Stand-in only: how to build the scene of that name (its build index is the order of registration).</summary>
        public static void Register(string name, Action build)
        {
            s_Builders[name] = build;
            if (!s_Order.Contains(name)) s_Order.Add(name);
        }

        public static Scene GetActiveScene() => s_Active;

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (!s_Builders.ContainsKey(sceneName)) Debug.LogError($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
            else s_Pending.Add((sceneName, mode));
        }
        public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) => LoadScene(sceneBuildIndex >= 0 && sceneBuildIndex < s_Order.Count ? s_Order[sceneBuildIndex] : "#" + sceneBuildIndex, mode);

        static void Unload(int handle)
        {
            var s = new Scene(handle);
            foreach (var go in s.GetRootGameObjects()) Object.DestroyNow(go);
            s_Loaded.Remove(handle);
        }

        internal static void ProcessPending()
        {
            while (s_Pending.Count > 0)
            {
                var (name, mode) = s_Pending[0];
                s_Pending.RemoveAt(0);
                if (mode == LoadSceneMode.Single)
                    foreach (var h in s_Loaded.Where(h => h != 2).ToArray()) Unload(h);
                var scene = new Scene(s_NextHandle++);
                s_Names[scene.m_Handle] = name;
                s_Loaded.Add(scene.m_Handle);
                var prev = s_Current;
                s_Current = scene;
                if (mode == LoadSceneMode.Single) s_Active = scene;
                try { s_Builders[name](); }
                catch (Exception e) { Debug.LogException(e); }
                finally { s_Current = mode == LoadSceneMode.Single ? scene : prev; }
                sceneLoaded?.Invoke(scene, mode);
            }
        }
    }
}
