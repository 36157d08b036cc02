// Stand-in for Zenject's SceneContext, its kernel and ZenjectBinding: a scene's container, installed on Awake.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Zenject
{
    public abstract class Context : MonoBehaviour
    {
        /// <summary>
        /// Only MonoInstallers are held and run; Zenject's Context also runs plain Installers,
        /// ScriptableObjectInstallers and installer prefabs.
        /// </summary>
        [SerializeField] private List<MonoInstaller> _monoInstallers = new List<MonoInstaller>();

        public IEnumerable<MonoInstaller> Installers
        {
            get { return _monoInstallers; }
            set
            {
                _monoInstallers.Clear();
                _monoInstallers.AddRange(value);
            }
        }

        public abstract DiContainer Container { get; }

        /// <summary>Zenject's order: scene ZenjectBindings, then each enabled MonoInstaller (injected first) in list order.</summary>
        protected void InstallBindings(DiContainer container, IEnumerable<MonoBehaviour> sceneObjects)
        {
            foreach (ZenjectBinding binding in sceneObjects.OfType<ZenjectBinding>())
            {
                if (binding.Context == null || binding.Context == this) binding.Install(container);
            }
            foreach (MonoInstaller installer in _monoInstallers)
            {
                if (installer == null) throw new ZenjectException("Found null installer in context '" + name + "'");
                if (!installer.IsEnabled) continue;
                container.Inject(installer);
                installer.InstallBindings();
            }
        }
    }

    /// <summary>The container of one scene. On Awake it runs its installers, resolves the NonLazy bindings and injects
    /// the MonoBehaviours of its scene (found before the install; inactive ones too). With ParentContractNames set,
    /// the loaded SceneContext whose ContractNames hold one of them is the parent: its bindings are seen too.</summary>
    public class SceneContext : Context
    {
        [SerializeField] private List<string> _contractNames = new List<string>();
        [SerializeField] private List<string> _parentContractNames = new List<string>();
        [SerializeField] private bool _autoRun = true;
        private DiContainer _container;

        public override DiContainer Container
        {
            get { return _container; }
        }

        public bool HasInstalled { get; private set; }
        public bool HasResolved { get; private set; }

        public IEnumerable<string> ContractNames
        {
            get { return _contractNames; }
            set
            {
                _contractNames.Clear();
                _contractNames.AddRange(value);
            }
        }

        public IEnumerable<string> ParentContractNames
        {
            get { return _parentContractNames; }
            set
            {
                _parentContractNames.Clear();
                _parentContractNames.AddRange(value);
            }
        }

        public bool AutoRun
        {
            get { return _autoRun; }
            set { _autoRun = value; }
        }

        public void Awake()
        {
            if (_autoRun) Run();
        }

        public void Run()
        {
            Install();
            Resolve();
        }

        public void Install()
        {
            if (HasInstalled) throw new ZenjectException("SceneContext '" + name + "' was installed twice");
            HasInstalled = true;
            _container = new DiContainer(FindParent());
            List<MonoBehaviour> sceneObjects = gameObject.scene.GetRootGameObjects().SelectMany(DiContainer.Injectables).ToList();
            foreach (MonoBehaviour mb in sceneObjects) _container.QueueForInject(mb);
            _container.Bind<Context>().FromInstance(this);
            _container.Bind<SceneContext>().FromInstance(this);
            InstallBindings(_container, sceneObjects);
        }

        public void Resolve()
        {
            // A repeated call just returns in this stub, and nothing checks that Install ran
            // first; Zenject asserts both that it was installed and that it was not yet resolved.
            if (HasResolved) return;
            HasResolved = true;
            _container.ResolveRoots(() =>
            {
                var kernel = gameObject.AddComponent<SceneKernel>();
                kernel.Container = _container;
            });
        }

        private DiContainer FindParent()
        {
            List<string> wanted = _parentContractNames.Where(n => !string.IsNullOrEmpty(n)).ToList();
            // With no parent contract the container gets no parent here, whereas Zenject gives
            // such a SceneContext the ProjectContext's container as its parent.
            if (wanted.Count == 0) return null;
            SceneContext parent = Object.FindObjectsOfType<SceneContext>()
                .FirstOrDefault(c => c != this && c._container != null && c._contractNames.Intersect(wanted).Any());
            if (parent == null)
            {
                throw new ZenjectException("SceneContext on object " + name + " of scene " + gameObject.scene.name + " requires contract " + string.Join(", ", wanted) + " but none of the loaded SceneContexts have this contract");
            }
            return parent._container;
        }
    }

    /// <summary>Added to the SceneContext's object: IInitializable.Initialize on Start, ITickable.Tick each Update,
    /// IDisposable.Dispose then ILateDisposable.LateDispose when destroyed (with its scene). Only bindings whose
    /// contract is that interface count (BindInterfacesTo, ZenjectBinding with AllInterfaces, Bind&lt;IInitializable&gt;()).</summary>
    public class SceneKernel : MonoBehaviour
    {
        internal DiContainer Container;
        private bool _initialized;

        public void Start()
        {
            Initialize();
        }

        public void Initialize()
        {
            if (_initialized || Container == null) return;
            _initialized = true;
            Container.InitializeAll();
        }

        /// <summary>
        /// Only Update drives ticks in this stub; Zenject's scene kernel also uses LateUpdate and
        /// FixedUpdate for ILateTickable and IFixedTickable.
        /// </summary>
        public void Update()
        {
            if (_initialized) Container.TickAll();
        }

        public void OnDestroy()
        {
            Container?.DisposeAll();
        }
    }

    /// <summary>Binds components of a scene to its context before the installers run.</summary>
    public class ZenjectBinding : MonoBehaviour
    {
        public enum BindTypes
        {
            Self,
            AllInterfaces,
            AllInterfacesAndSelf,
            BaseType
        }

        [SerializeField] private Component[] _components = new Component[0];
        [SerializeField] private string _identifier = "";
        [SerializeField] private Context _context;
        [SerializeField] private BindTypes _bindType;

        public Component[] Components
        {
            get { return _components; }
            set { _components = value; }
        }

        public string Identifier
        {
            get { return _identifier; }
            set { _identifier = value; }
        }

        public Context Context
        {
            get { return _context; }
            set { _context = value; }
        }

        public BindTypes BindType
        {
            get { return _bindType; }
            set { _bindType = value; }
        }

        internal void Install(DiContainer container)
        {
            foreach (Component component in _components)
            {
                if (component == null) continue;
                Type type = component.GetType();
                Type[] contracts;
                switch (_bindType)
                {
                    case BindTypes.AllInterfaces:
                        contracts = type.GetInterfaces();
                        break;
                    case BindTypes.AllInterfacesAndSelf:
                        contracts = type.GetInterfaces().Concat(new[] { type }).ToArray();
                        break;
                    case BindTypes.BaseType:
                        contracts = new[] { type.BaseType };
                        break;
                    default:
                        contracts = new[] { type };
                        break;
                }
                container.BindComponentInstance(contracts, component, string.IsNullOrEmpty(_identifier) ? null : _identifier);
            }
        }
    }
}
