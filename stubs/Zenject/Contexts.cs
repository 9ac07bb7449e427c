// Stand-in for Zenject's MonoInstaller, contexts (Project, Scene, GameObject) and SceneContextRegistry (Extenject, Zenject namespace).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Zenject
{
    public abstract class MonoInstaller : MonoBehaviour
    {
        [Inject] DiContainer _container;
        protected DiContainer Container => _container;
        public virtual void InstallBindings() => throw new System.NotImplementedException();
    }

    public abstract class Context : MonoBehaviour
    {
        [SerializeField] List<MonoInstaller> _monoInstallers = new List<MonoInstaller>();
        [System.NonSerialized] DiContainer m_Container;
        [System.NonSerialized] bool m_HasInstalled;

        public DiContainer Container => m_Container;
        public bool HasInstalled => m_HasInstalled;

        /// <summary>The installers run by this context; MonoInstallers on the context's own GameObject run too, after these.</summary>
        public IEnumerable<MonoInstaller> Installers
        {
            get => _monoInstallers;
            set => _monoInstallers = value.ToList();
        }

        /// <summary>Creates the container under the parent, runs the installers, then injects the objects the context owns.</summary>
        internal void Install(DiContainer parent, IEnumerable<GameObject> owned)
        {
            if (m_HasInstalled) return;
            m_HasInstalled = true;
            m_Container = parent.CreateSubContainer();
            foreach (var installer in _monoInstallers.Concat(GetComponents<MonoInstaller>()).Where(i => i != null).Distinct().ToList())
            {
                m_Container.Inject(installer);
                installer.InstallBindings();
            }
            var injectables = new List<MonoBehaviour>();
            foreach (var go in owned) DiContainer.CollectInjectables(go, injectables, go == gameObject);
            foreach (var mb in injectables) m_Container.Inject(mb);
        }
    }

    /// <summary>The root container, living on a DontDestroyOnLoad object made on first use. It holds the SceneContextRegistry.</summary>
    public class ProjectContext : Context
    {
        static ProjectContext s_Instance;

        public static ProjectContext Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    var go = new GameObject("ProjectContext");
                    DontDestroyOnLoad(go);
                    s_Instance = go.AddComponent<ProjectContext>();
                    var root = new DiContainer();
                    root.Bind<SceneContextRegistry>().FromInstance(new SceneContextRegistry());
                    s_Instance.Install(root, new[] { go });
                }
                return s_Instance;
            }
        }
    }

    /// <summary>
    /// Stand-in behaviour: the host puts a SceneContext in a scene, lists its installers (or adds them to the same GameObject)
    /// and either calls Run() once the scene's objects exist, or lets it run by itself at the next Initialization phase after
    /// its Awake (for a scene built by SceneManager, that is right after the builder, before any Start). Run installs the
    /// bindings, registers the container for the scene and injects every MonoBehaviour of the scene (inactive ones too).
    /// </summary>
    public class SceneContext : Context
    {
        void Awake() => EngineLoop.Post(EnginePhase.Initialization, () => { if (this != null && !HasInstalled) Run(); });

        public void Run()
        {
            var scene = gameObject.scene;
            var registry = ProjectContext.Instance.Container.Resolve<SceneContextRegistry>();
            registry.Add(this, scene);
            gameObject.m_OnDestroyed += () => registry.Remove(this);
            Install(ProjectContext.Instance.Container, scene.GetRootGameObjects());
        }
    }

    /// <summary>
    /// A sub-container for one object tree (e.g. a figure prefab). It installs and injects its tree when the parent container
    /// injects it: through InjectGameObject or InstantiatePrefab on a parent object, or the scene's injection.
    /// </summary>
    public class GameObjectContext : Context
    {
        [Inject]
        public void Construct(DiContainer parentContainer) => Install(parentContainer, new[] { gameObject });
    }

    public class SceneContextRegistry
    {
        readonly Dictionary<SceneContext, Scene> m_Contexts = new Dictionary<SceneContext, Scene>();

        public void Add(SceneContext context, Scene scene) => m_Contexts[context] = scene;
        public void Remove(SceneContext context) => m_Contexts.Remove(context);

        public SceneContext TryGetSceneContextForScene(Scene scene) => m_Contexts.FirstOrDefault(p => p.Value == scene).Key;

        public DiContainer GetContainerForScene(Scene scene)
        {
            var context = TryGetSceneContextForScene(scene);
            if (context == null) throw new ZenjectException($"Unable to find DiContainer for scene '{scene.name}'");
            return context.Container;
        }
    }
}
