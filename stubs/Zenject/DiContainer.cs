// Stand-in for Zenject's DiContainer: bindings, resolution up the parent chain, injection and instantiation.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Zenject
{
    public class DiContainer
    {
        private readonly List<BindInfo> _bindings = new List<BindInfo>();
        private readonly DiContainer _parent;
        private readonly Dictionary<Type, object> _singles = new Dictionary<Type, object>();
        private readonly HashSet<BindInfo> _constructing = new HashSet<BindInfo>();
        private readonly List<object> _injectQueue = new List<object>();
        private readonly HashSet<object> _queued = new HashSet<object>(ReferenceEqualityComparer.Instance);
        internal readonly List<Type> DeclaredSignals = new List<Type>();
        private List<object> _initializables = new List<object>();
        private List<object> _tickables = new List<object>();
        private List<object> _disposables = new List<object>();
        private List<object> _lateDisposables = new List<object>();

        public DiContainer() : this(null)
        {
        }

        public DiContainer(DiContainer parentContainer)
        {
            _parent = parentContainer;
            // Only DiContainer is bound to the container itself here; Zenject binds IInstantiator
            // to it as well.
            Bind<DiContainer>().FromInstance(this);
            if (_parent == null) return;
            foreach (BindInfo b in _parent._bindings.Where(b => b.CopyIntoSubContainers).ToArray()) _bindings.Add(b.Copy());
        }

        /// <summary>
        /// At most one parent exists in this stub, while Zenject's container can be built with
        /// several parent containers.
        /// </summary>
        public DiContainer[] ParentContainers
        {
            get { return _parent == null ? new DiContainer[0] : new[] { _parent }; }
        }

        /// <summary>Every contract bound in this container (not its parents), in binding order.</summary>
        public IEnumerable<BindingId> AllContracts
        {
            get { return _bindings.SelectMany(b => b.Contracts.Select(c => new BindingId(c, b.Id))).Distinct().ToArray(); }
        }

        public DiContainer CreateSubContainer()
        {
            return new DiContainer(this);
        }

        // ---- Bind statements ----

        private BindInfo NewBinding(params Type[] contracts)
        {
            var info = new BindInfo { Concrete = contracts[0] };
            info.Contracts.AddRange(contracts);
            _bindings.Add(info);
            return info;
        }

        public ConcreteIdBinderGeneric<TContract> Bind<TContract>()
        {
            return new ConcreteIdBinderGeneric<TContract>(this, NewBinding(typeof(TContract)));
        }

        public ScopeConcreteIdArgConditionCopyNonLazyBinder BindInstance<TContract>(TContract instance)
        {
            return new FromBinderGeneric<TContract>(this, NewBinding(typeof(TContract))).FromInstance(instance);
        }

        public FromBinderGeneric<T> BindInterfacesTo<T>()
        {
            BindInfo info = NewBinding(typeof(T).GetInterfaces());
            info.Concrete = typeof(T);
            return new FromBinderGeneric<T>(this, info);
        }

        public FromBinderGeneric<T> BindInterfacesAndSelfTo<T>()
        {
            BindInfo info = NewBinding(typeof(T).GetInterfaces().Concat(new[] { typeof(T) }).ToArray());
            info.Concrete = typeof(T);
            return new FromBinderGeneric<T>(this, info);
        }

        private FactoryFromBinder<TContract> BindFactoryInternal<TContract>(Type factoryType, params Type[] argTypes)
        {
            BindInfo info = NewBinding(factoryType);
            info.Concrete = typeof(TContract);
            info.FactoryType = factoryType;
            info.FactoryArgTypes = argTypes;
            info.Scope = ScopeTypes.Cached;
            return new FactoryFromBinder<TContract>(this, info);
        }

        public FactoryFromBinder<TContract> BindFactory<TContract, TFactory>() where TFactory : PlaceholderFactory<TContract>
        {
            return BindFactoryInternal<TContract>(typeof(TFactory));
        }

        public FactoryFromBinder<TContract> BindFactory<TParam1, TContract, TFactory>() where TFactory : PlaceholderFactory<TParam1, TContract>
        {
            return BindFactoryInternal<TContract>(typeof(TFactory), typeof(TParam1));
        }

        public FactoryFromBinder<TContract> BindFactory<TParam1, TParam2, TContract, TFactory>() where TFactory : PlaceholderFactory<TParam1, TParam2, TContract>
        {
            return BindFactoryInternal<TContract>(typeof(TFactory), typeof(TParam1), typeof(TParam2));
        }

        public FactoryFromBinder<TContract> BindFactory<TParam1, TParam2, TParam3, TContract, TFactory>() where TFactory : PlaceholderFactory<TParam1, TParam2, TParam3, TContract>
        {
            return BindFactoryInternal<TContract>(typeof(TFactory), typeof(TParam1), typeof(TParam2), typeof(TParam3));
        }

        public FactoryFromBinder<TContract> BindFactory<TParam1, TParam2, TParam3, TParam4, TContract, TFactory>() where TFactory : PlaceholderFactory<TParam1, TParam2, TParam3, TParam4, TContract>
        {
            return BindFactoryInternal<TContract>(typeof(TFactory), typeof(TParam1), typeof(TParam2), typeof(TParam3), typeof(TParam4));
        }

        public FactoryFromBinder<TContract> BindFactory<TParam1, TParam2, TParam3, TParam4, TParam5, TContract, TFactory>() where TFactory : PlaceholderFactory<TParam1, TParam2, TParam3, TParam4, TParam5, TContract>
        {
            return BindFactoryInternal<TContract>(typeof(TFactory), typeof(TParam1), typeof(TParam2), typeof(TParam3), typeof(TParam4), typeof(TParam5));
        }

        /// <summary>Binds the pool (also as IMemoryPool); From* says how its items are made.</summary>
        public MemoryPoolIdInitialSizeMaxSizeBinder<TItemContract> BindMemoryPool<TItemContract, TPool>() where TPool : IMemoryPool
        {
            BindInfo info = NewBinding(typeof(TPool), typeof(IMemoryPool));
            info.Concrete = typeof(TItemContract);
            info.FactoryType = typeof(TPool);
            info.FactoryArgTypes = new Type[0];
            info.PoolSettings = new MemoryPoolSettings();
            info.Scope = ScopeTypes.Cached;
            return new MemoryPoolIdInitialSizeMaxSizeBinder<TItemContract>(this, info);
        }

        internal void BindComponentInstance(Type[] contracts, Component component, object identifier)
        {
            BindInfo info = NewBinding(contracts);
            info.Concrete = component.GetType();
            info.Id = identifier;
            info.Kind = ToKinds.Instance;
            info.Instance = component;
            QueueForInject(component);
        }

        public void DeclareSignal<TSignal>()
        {
            if (DeclaredSignals.Contains(typeof(TSignal))) throw new ZenjectException("Signal '" + typeof(TSignal) + "' was declared twice in the same container");
            DeclaredSignals.Add(typeof(TSignal));
        }

        public void UnbindAll()
        {
            _bindings.Clear();
            _singles.Clear();
        }

        public bool Unbind<TContract>()
        {
            return _bindings.RemoveAll(b => b.Contracts.Contains(typeof(TContract)) && b.Id == null) > 0;
        }

        public bool HasBinding<TContract>()
        {
            var context = new InjectContext { Container = this, MemberType = typeof(TContract) };
            return Sources(InjectSources.Any).Any(c => c._bindings.Any(b => b.Matches(context)));
        }

        // ---- Resolve ----

        public TContract Resolve<TContract>()
        {
            return (TContract)Resolve(typeof(TContract));
        }

        public object Resolve(Type contractType)
        {
            return ResolveId(contractType, null);
        }

        public TContract ResolveId<TContract>(object identifier)
        {
            return (TContract)ResolveId(typeof(TContract), identifier);
        }

        public object ResolveId(Type contractType, object identifier)
        {
            return Resolve(new InjectContext { Container = this, MemberType = contractType, Identifier = identifier });
        }

        public TContract TryResolve<TContract>() where TContract : class
        {
            return (TContract)TryResolve(typeof(TContract));
        }

        public object TryResolve(Type contractType)
        {
            return Resolve(new InjectContext { Container = this, MemberType = contractType, Optional = true });
        }

        public List<TContract> ResolveAll<TContract>()
        {
            return ResolveAll(typeof(TContract)).Cast<TContract>().ToList();
        }

        public IList ResolveAll(Type contractType)
        {
            return ResolveAllInternal(new InjectContext { Container = this, MemberType = contractType, Optional = true });
        }

        private IEnumerable<DiContainer> Sources(InjectSources source)
        {
            if (source == InjectSources.Local || source == InjectSources.Any) yield return this;
            if (source == InjectSources.Local) yield break;
            for (DiContainer c = _parent; c != null; c = c._parent)
            {
                yield return c;
                if (source == InjectSources.Parent) yield break;
            }
        }

        private static string Where(InjectContext context)
        {
            return context.ObjectType == null ? "" : " while building object with type '" + context.ObjectType + "'";
        }

        /// <summary>The nearest container with matches wins; of several matches a single conditional one is preferred.
        /// With no binding, a list, array or IEnumerable gets every match of its element type.</summary>
        internal object Resolve(InjectContext context)
        {
            foreach (DiContainer c in Sources(context.SourceType))
            {
                List<BindInfo> matches = c._bindings.Where(b => b.Matches(context)).ToList();
                if (matches.Count == 0) continue;
                if (matches.Count > 1)
                {
                    List<BindInfo> conditional = matches.Where(b => b.Condition != null).ToList();
                    if (conditional.Count != 1) throw new ZenjectException("Found multiple matches when only one was expected for type '" + context.MemberType + "'" + Where(context));
                    matches = conditional;
                }
                return c.GetInstance(matches[0], context);
            }
            Type element = ElementType(context.MemberType);
            if (element != null)
            {
                InjectContext all = context.For(element, context.Identifier);
                all.SourceType = context.SourceType;
                IList found = ResolveAllInternal(all);
                if (found.Count == 0 && !context.Optional) throw new ZenjectException("Could not find required dependency with type '" + element + "'" + Where(context));
                if (context.MemberType.IsArray)
                {
                    Array array = Array.CreateInstance(element, found.Count);
                    found.CopyTo(array, 0);
                    return array;
                }
                return found;
            }
            if (context.Optional) return context.HasFallBack ? context.FallBackValue : Default(context.MemberType);
            throw new ZenjectException("Unable to resolve '" + context.MemberType + (context.Identifier == null ? "" : "' with id '" + context.Identifier) + "'" + Where(context));
        }

        private IList ResolveAllInternal(InjectContext context)
        {
            var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(context.MemberType));
            foreach (DiContainer c in Sources(context.SourceType))
            {
                foreach (BindInfo b in c._bindings.Where(b => b.Matches(context)).ToArray()) list.Add(c.GetInstance(b, context));
            }
            return list;
        }

        private static Type ElementType(Type type)
        {
            if (type.IsArray) return type.GetElementType();
            if (!type.IsGenericType) return null;
            Type def = type.GetGenericTypeDefinition();
            return def == typeof(List<>) || def == typeof(IList<>) || def == typeof(IEnumerable<>) ? type.GetGenericArguments()[0] : null;
        }

        private static object Default(Type type)
        {
            return type.IsValueType ? Activator.CreateInstance(type) : null;
        }

        /// <summary>The instance a binding of this container gives for one request, by its scope.</summary>
        internal object GetInstance(BindInfo b, InjectContext context)
        {
            if (b.Kind == ToKinds.Instance && b.FactoryType == null)
            {
                InjectIfQueued(b.Instance);
                return b.Instance;
            }
            if (b.Kind == ToKinds.Resolve && b.FactoryType == null)
            {
                InjectContext forwarded = context.For(b.Concrete, b.ResolveId);
                forwarded.Container = this;
                return Resolve(forwarded);
            }
            bool shared = b.FactoryType == null && b.Scope == ScopeTypes.Single && b.Kind != ToKinds.Method;
            bool cached = !shared && (b.FactoryType != null || b.Scope == ScopeTypes.Single || b.Scope == ScopeTypes.Cached);
            if (shared && _singles.TryGetValue(b.Concrete, out object single)) return single;
            if (cached && b.HasCached) return b.Cached;
            if (!_constructing.Add(b)) throw new ZenjectException("Found circular dependency when creating type '" + b.Concrete + "'" + Where(context));
            object instance;
            Action finish;
            try
            {
                instance = b.FactoryType != null ? CreateFactory(b, context, out finish) : Create(b, context, Arguments(b.Arguments), out finish);
            }
            finally
            {
                _constructing.Remove(b);
            }
            if (shared) _singles[b.Concrete] = instance;
            if (cached)
            {
                b.HasCached = true;
                b.Cached = instance;
            }
            finish?.Invoke();
            return instance;
        }

        private object CreateFactory(BindInfo b, InjectContext context, out Action finish)
        {
            object factory = InstantiateSplit(b.FactoryType, new List<TypeValuePair>(), context, out Action inject);
            var productContext = new InjectContext { Container = this, MemberType = b.Concrete, ObjectType = b.FactoryType, ObjectInstance = factory };
            Func<List<TypeValuePair>, object> provider = args =>
            {
                object product = Create(b, productContext, args, out Action done);
                done?.Invoke();
                return product;
            };
            if (factory is IProviderTarget target) target.Provider = provider;
            finish = () =>
            {
                inject();
                if (factory is IPoolSetup pool) pool.Setup(() => provider(new List<TypeValuePair>()), b.PoolSettings);
            };
            return factory;
        }

        private object Create(BindInfo b, InjectContext context, List<TypeValuePair> args, out Action finish)
        {
            finish = null;
            switch (b.Kind)
            {
                case ToKinds.Instance:
                    InjectIfQueued(b.Instance);
                    return b.Instance;
                case ToKinds.Resolve:
                    return Resolve(context.For(b.Concrete, b.ResolveId));
                case ToKinds.Method:
                    return b.Method(context);
                case ToKinds.PrefabComponent:
                    return PrefabComponent(b, b.Prefab, context, args, out finish);
                case ToKinds.PrefabResourceComponent:
                    Object resource = Resources.Load(b.ResourcePath);
                    if (resource == null) throw new ZenjectException("Could not find prefab at resource location '" + b.ResourcePath + "'");
                    return PrefabComponent(b, resource, context, args, out finish);
                case ToKinds.NewGameObjectComponent:
                    return NewGameObjectComponent(b.Concrete, b.GameObjectName, b.Parent?.Invoke(context), context, args, out finish);
                case ToKinds.ScriptableObjectResource:
                    Object asset = Resources.Load(b.ResourcePath, b.Concrete);
                    if (asset == null) throw new ZenjectException("Could not find resource of type '" + b.Concrete + "' at location '" + b.ResourcePath + "'");
                    Object copy = Object.Instantiate(asset);
                    finish = () => InjectExplicit(copy, args, context);
                    return copy;
                case ToKinds.CustomFactory:
                    if (b.CustomFactory == null) b.CustomFactory = Instantiate(b.CustomFactoryType);
                    Type factoryInterface = b.CustomFactory.GetType().GetInterfaces().First(i => i.IsGenericType && i.Name.StartsWith("IFactory`") && i.GetGenericArguments().Length == args.Count + 1);
                    return Invoke(factoryInterface.GetMethod("Create"), b.CustomFactory, args.Select(a => a.Value).ToArray());
                default:
                    return InstantiateSplit(b.Concrete, args, context, out finish);
            }
        }

        private static List<TypeValuePair> Arguments(IEnumerable<object> extraArgs)
        {
            var list = new List<TypeValuePair>();
            if (extraArgs == null) return list;
            foreach (object arg in extraArgs)
            {
                if (arg == null) throw new ZenjectException("Invalid null value given as an extra argument; use a typed factory argument instead");
                list.Add(new TypeValuePair(arg.GetType(), arg));
            }
            return list;
        }

        // ---- Injection ----

        /// <summary>Queues an instance to be injected at the end of the install or when first resolved.</summary>
        public void QueueForInject(object instance)
        {
            if (instance == null || instance is DiContainer || instance is string || instance.GetType().IsValueType) return;
            if (_queued.Add(instance)) _injectQueue.Add(instance);
        }

        private void InjectIfQueued(object instance)
        {
            if (instance != null && _queued.Contains(instance)) InjectExplicit(instance, new List<TypeValuePair>(), null);
        }

        internal void FlushInjectQueue()
        {
            while (_injectQueue.Count > 0) InjectIfQueued(_injectQueue[0]);
        }

        public void Inject(object injectable)
        {
            Inject(injectable, null);
        }

        public void Inject(object injectable, IEnumerable<object> extraArgs)
        {
            InjectExplicit(injectable, Arguments(extraArgs), null);
        }

        public void InjectGameObject(GameObject gameObject)
        {
            InjectTree(gameObject, null, new List<TypeValuePair>(), null);
        }

        public T InjectGameObjectForComponent<T>(GameObject gameObject) where T : Component
        {
            return InjectGameObjectForComponent<T>(gameObject, null);
        }

        public T InjectGameObjectForComponent<T>(GameObject gameObject, IEnumerable<object> extraArgs) where T : Component
        {
            var target = gameObject.GetComponentsInChildren<T>(true).FirstOrDefault();
            if (target == null) throw new ZenjectException("Could not find component with type '" + typeof(T) + "' on game object '" + gameObject.name + "'");
            InjectTree(gameObject, target, Arguments(extraArgs), null);
            return target;
        }

        private void InjectExplicit(object instance, List<TypeValuePair> args, InjectContext parent)
        {
            if (_queued.Remove(instance)) _injectQueue.Remove(instance);
            InjectMembers(instance, InjectTypeInfo.Of(instance.GetType()), args, parent);
            CheckArgsUsed(args, instance.GetType());
        }

        private void InjectMembers(object instance, InjectTypeInfo info, List<TypeValuePair> args, InjectContext parent)
        {
            Type type = instance.GetType();
            foreach (InjectMember m in info.Members)
            {
                if (TryValue(m, args, type, instance, parent, out object value)) m.Set(instance, value);
            }
            foreach (var (method, parameters) in info.Methods)
            {
                object[] values = parameters.Select(p => Value(p, args, type, instance, parent)).ToArray();
                Invoke(method, instance, values);
            }
        }

        private static void CheckArgsUsed(List<TypeValuePair> args, Type type)
        {
            if (args.Count == 0) return;
            throw new ZenjectException("Passed unnecessary parameters when injecting into type '" + type + "'. Extra parameters: " + string.Join(", ", args.Select(a => a.Type.Name)));
        }

        private object Value(InjectMember m, List<TypeValuePair> args, Type objectType, object instance, InjectContext parent)
        {
            TryValue(m, args, objectType, instance, parent, out object value);
            return value;
        }

        /// <summary>A member's value: the first unused extra argument of a fitting type, else what the container resolves.
        /// False when an optional member finds nothing (a field keeps its own value then).</summary>
        private bool TryValue(InjectMember m, List<TypeValuePair> args, Type objectType, object instance, InjectContext parent, out object value)
        {
            int index = args.FindIndex(a => m.Type.IsAssignableFrom(a.Type));
            if (index >= 0)
            {
                value = args[index].Value;
                args.RemoveAt(index);
                return true;
            }
            var context = new InjectContext
            {
                Container = this, MemberType = m.Type, MemberName = m.Name, Identifier = m.Id, Optional = m.Optional, SourceType = m.Source,
                ObjectType = objectType, ObjectInstance = instance, ParentContext = parent,
                HasFallBack = m.HasDefault, FallBackValue = m.HasDefault ? m.Default ?? Default(m.Type) : null
            };
            var missing = new object();
            if (m.Optional && !m.HasDefault)
            {
                context.HasFallBack = true;
                context.FallBackValue = missing;
            }
            value = Resolve(context);
            if (!ReferenceEquals(value, missing)) return true;
            value = Default(m.Type);
            return false;
        }

        private static object Invoke(MethodBase method, object target, object[] values)
        {
            try
            {
                return method is ConstructorInfo ctor ? ctor.Invoke(values) : method.Invoke(target, values);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        /// <summary>Children before parents, as Zenject injects a game object's MonoBehaviours.</summary>
        private static void CollectInjectables(GameObject go, List<MonoBehaviour> found)
        {
            for (int i = 0; i < go.transform.childCount; i++) CollectInjectables(go.transform.GetChild(i).gameObject, found);
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
            {
                if (!(mb is MonoInstaller) && !(mb is Context) && !(mb is SceneKernel)) found.Add(mb);
            }
        }

        internal static List<MonoBehaviour> Injectables(GameObject go)
        {
            var found = new List<MonoBehaviour>();
            CollectInjectables(go, found);
            return found;
        }

        private void InjectTree(GameObject go, Component target, List<TypeValuePair> args, InjectContext parent)
        {
            foreach (MonoBehaviour mb in Injectables(go))
            {
                InjectExplicit(mb, ReferenceEquals(mb, target) ? args : new List<TypeValuePair>(), parent);
            }
            if (target != null && !(target is MonoBehaviour)) CheckArgsUsed(args, target.GetType());
        }

        // ---- Instantiation ----

        public T Instantiate<T>()
        {
            return (T)Instantiate(typeof(T), null);
        }

        public T Instantiate<T>(IEnumerable<object> extraArgs)
        {
            return (T)Instantiate(typeof(T), extraArgs);
        }

        public object Instantiate(Type concreteType)
        {
            return Instantiate(concreteType, null);
        }

        public object Instantiate(Type concreteType, IEnumerable<object> extraArgs)
        {
            object instance = InstantiateSplit(concreteType, Arguments(extraArgs), null, out Action finish);
            finish();
            return instance;
        }

        /// <summary>Runs the constructor; the returned action injects fields, properties and [Inject] methods.</summary>
        private object InstantiateSplit(Type type, List<TypeValuePair> args, InjectContext parent, out Action finish)
        {
            if (type.IsAbstract || type.IsInterface) throw new ZenjectException("Unable to instantiate abstract type '" + type + "'" + Where(parent ?? new InjectContext()));
            if (typeof(Object).IsAssignableFrom(type)) throw new ZenjectException("Cannot create '" + type + "' with new: use a prefab, a new game object or a resource");
            InjectTypeInfo info = InjectTypeInfo.Of(type);
            if (info.Constructor == null) throw new ZenjectException("No constructor found for type '" + type + "'");
            object[] values = info.ConstructorArgs.Select(p => Value(p, args, type, null, parent)).ToArray();
            object instance = Invoke(info.Constructor, null, values);
            finish = () =>
            {
                if (_queued.Remove(instance)) _injectQueue.Remove(instance);
                InjectMembers(instance, info, args, parent);
                CheckArgsUsed(args, type);
            };
            return instance;
        }

        public GameObject InstantiatePrefab(Object prefab)
        {
            return InstantiatePrefab(prefab, null);
        }

        public GameObject InstantiatePrefab(Object prefab, Transform parentTransform)
        {
            GameObject go = InstantiateInactive(prefab, parentTransform, null, out bool wasActive);
            InjectTree(go, null, new List<TypeValuePair>(), null);
            if (wasActive) go.SetActive(true);
            return go;
        }

        public GameObject InstantiatePrefab(Object prefab, Vector3 position, Quaternion rotation, Transform parentTransform)
        {
            GameObject go = InstantiateInactive(prefab, parentTransform, null, out bool wasActive);
            go.transform.position = position;
            go.transform.rotation = rotation;
            InjectTree(go, null, new List<TypeValuePair>(), null);
            if (wasActive) go.SetActive(true);
            return go;
        }

        public T InstantiatePrefabForComponent<T>(Object prefab)
        {
            return InstantiatePrefabForComponent<T>(prefab, null, null);
        }

        public T InstantiatePrefabForComponent<T>(Object prefab, Transform parentTransform)
        {
            return InstantiatePrefabForComponent<T>(prefab, parentTransform, null);
        }

        public T InstantiatePrefabForComponent<T>(Object prefab, IEnumerable<object> extraArgs)
        {
            return InstantiatePrefabForComponent<T>(prefab, null, extraArgs);
        }

        public T InstantiatePrefabForComponent<T>(Object prefab, Transform parentTransform, IEnumerable<object> extraArgs)
        {
            var info = new BindInfo { Concrete = typeof(T), Kind = ToKinds.PrefabComponent, Prefab = prefab };
            if (parentTransform != null) info.Parent = c => parentTransform;
            object component = PrefabComponent(info, prefab, new InjectContext { Container = this, MemberType = typeof(T) }, Arguments(extraArgs), out Action finish);
            finish();
            return (T)component;
        }

        public T InstantiateComponent<T>(GameObject gameObject) where T : Component
        {
            return InstantiateComponent<T>(gameObject, null);
        }

        public T InstantiateComponent<T>(GameObject gameObject, IEnumerable<object> extraArgs) where T : Component
        {
            bool wasActive = gameObject.activeSelf;
            if (wasActive) gameObject.SetActive(false);
            var component = (T)gameObject.AddComponent(typeof(T));
            InjectExplicit(component, Arguments(extraArgs), null);
            if (wasActive) gameObject.SetActive(true);
            return component;
        }

        public T InstantiateComponentOnNewGameObject<T>() where T : Component
        {
            return InstantiateComponentOnNewGameObject<T>(typeof(T).Name);
        }

        public T InstantiateComponentOnNewGameObject<T>(string gameObjectName) where T : Component
        {
            object component = NewGameObjectComponent(typeof(T), gameObjectName, null, new InjectContext { Container = this }, new List<TypeValuePair>(), out Action finish);
            finish();
            return (T)component;
        }

        /// <summary>Instantiates a prefab with the prefab made inactive for the copy, so no Awake runs before injection.</summary>
        private static GameObject InstantiateInactive(Object prefab, Transform parent, string name, out bool wasActive)
        {
            GameObject source = prefab as GameObject ?? (prefab as Component)?.gameObject;
            if (source == null) throw new ZenjectException("Expected a prefab (game object or component) but received " + (prefab == null ? "null" : prefab.GetType().ToString()));
            wasActive = source.activeSelf;
            GameObject copy;
            if (wasActive) source.SetActive(false);
            try
            {
                copy = (GameObject)Object.Instantiate((Object)source, parent, false);
            }
            finally
            {
                if (wasActive) source.SetActive(true);
            }
            if (name != null) copy.name = name;
            return copy;
        }

        private object PrefabComponent(BindInfo b, Object prefab, InjectContext context, List<TypeValuePair> args, out Action finish)
        {
            GameObject go = InstantiateInactive(prefab, b.Parent?.Invoke(context), b.GameObjectName, out bool wasActive);
            Component target = go.GetComponentsInChildren(b.Concrete, true).FirstOrDefault();
            if (target == null) throw new ZenjectException("Could not find component with type '" + b.Concrete + "' on prefab '" + prefab.name + "'");
            finish = () =>
            {
                InjectTree(go, target, args, context);
                if (wasActive) go.SetActive(true);
            };
            return target;
        }

        private object NewGameObjectComponent(Type type, string name, Transform parent, InjectContext context, List<TypeValuePair> args, out Action finish)
        {
            var go = new GameObject(name ?? type.Name);
            go.SetActive(false);
            if (parent != null) go.transform.SetParent(parent, false);
            Component component = go.AddComponent(type);
            finish = () =>
            {
                InjectExplicit(component, args, context);
                go.SetActive(true);
            };
            return component;
        }

        // ---- Context lifecycle ----

        /// <summary>End of the install: NonLazy bindings in binding order, then the lists for Initialize/Tick/Dispose, then the inject queue.</summary>
        internal void ResolveRoots(Action afterManagers)
        {
            foreach (BindInfo b in _bindings.Where(b => b.NonLazy).ToArray())
            {
                GetInstance(b, new InjectContext { Container = this, MemberType = b.Contracts.FirstOrDefault() ?? b.Concrete });
            }
            _initializables = ResolveLocal(typeof(IInitializable));
            // Only ITickable is collected for ticking; Zenject's TickableManager also gathers
            // IFixedTickable and ILateTickable.
            _tickables = ResolveLocal(typeof(ITickable));
            _disposables = ResolveLocal(typeof(IDisposable));
            _lateDisposables = ResolveLocal(typeof(ILateDisposable));
            afterManagers?.Invoke();
            FlushInjectQueue();
        }

        private List<object> ResolveLocal(Type contract)
        {
            var context = new InjectContext { Container = this, MemberType = contract, SourceType = InjectSources.Local, Optional = true };
            return ResolveAllInternal(context).Cast<object>().ToList();
        }

        internal void InitializeAll()
        {
            foreach (IInitializable i in _initializables)
            {
                try
                {
                    i.Initialize();
                }
                catch (Exception e)
                {
                    throw new ZenjectException("Error occurred while initializing IInitializable with type '" + i.GetType() + "'", e);
                }
            }
        }

        internal void TickAll()
        {
            foreach (ITickable t in _tickables.ToArray()) t.Tick();
        }

        internal void DisposeAll()
        {
            foreach (IDisposable d in _disposables)
            {
                try
                {
                    d.Dispose();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            foreach (ILateDisposable d in _lateDisposables)
            {
                try
                {
                    d.LateDispose();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }

    /// <summary>A factory that the container hands its product provider to.</summary>
    internal interface IProviderTarget
    {
        Func<List<TypeValuePair>, object> Provider { set; }
    }

    /// <summary>A pool that the container hands its item provider and settings to.</summary>
    internal interface IPoolSetup
    {
        void Setup(Func<object> create, MemoryPoolSettings settings);
    }
}
