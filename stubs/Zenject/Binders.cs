// Stand-in for Zenject's fluent bind statements: Bind/To/From*/As*/When*/NonLazy, BindFactory and BindMemoryPool.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Zenject
{
    internal enum ScopeTypes
    {
        Unset,
        Transient,
        Single,
        Cached
    }

    internal enum ToKinds
    {
        New,
        Instance,
        Resolve,
        Method,
        PrefabComponent,
        PrefabResourceComponent,
        NewGameObjectComponent,
        ScriptableObjectResource,
        CustomFactory
    }

    /// <summary>One bind statement. For BindFactory and BindMemoryPool the statement binds the factory or
    /// pool (contracts, id, condition, NonLazy) and the From* part says how each product is made.</summary>
    internal sealed class BindInfo
    {
        public readonly List<Type> Contracts = new List<Type>();
        public object Id;
        public Type Concrete;
        public ToKinds Kind = ToKinds.New;
        public ScopeTypes Scope;
        public object Instance;
        public object ResolveId;
        public Func<InjectContext, object> Method;
        public UnityEngine.Object Prefab;
        public string ResourcePath;
        public Type CustomFactoryType;
        public object CustomFactory;
        public string GameObjectName;
        public Func<InjectContext, Transform> Parent;
        public BindingCondition Condition;
        public bool NonLazy;
        public bool CopyIntoSubContainers;
        public object[] Arguments;
        public Type FactoryType;
        public Type[] FactoryArgTypes;
        public MemoryPoolSettings PoolSettings;
        public bool HasCached;
        public object Cached;

        public BindInfo Copy()
        {
            var copy = (BindInfo)MemberwiseClone();
            copy.HasCached = false;
            copy.Cached = null;
            copy.CustomFactory = null;
            copy.Contracts.Clear();
            copy.Contracts.AddRange(Contracts);
            return copy;
        }

        public bool Matches(InjectContext context)
        {
            return Contracts.Contains(context.MemberType) && Equals(Id, context.Identifier) && (Condition == null || Condition(context));
        }
    }

    /// <summary>
    /// In Zenject, each bind call returns a narrower binder, so for example no From* call can
    /// follow AsSingle. This one class carries scope, id, arguments, condition and From* alike, and
    /// every call returns it. Chains in any order therefore compile here, and for each setting the
    /// last call wins.
    /// </summary>
    public class ScopeConcreteIdArgConditionCopyNonLazyBinder
    {
        internal readonly BindInfo Info;
        internal readonly DiContainer Container;

        internal ScopeConcreteIdArgConditionCopyNonLazyBinder(DiContainer container, BindInfo info)
        {
            Container = container;
            Info = info;
        }

        public ScopeConcreteIdArgConditionCopyNonLazyBinder WithId(object identifier)
        {
            Info.Id = identifier;
            return this;
        }

        public ScopeConcreteIdArgConditionCopyNonLazyBinder AsSingle()
        {
            Info.Scope = ScopeTypes.Single;
            return this;
        }

        public ScopeConcreteIdArgConditionCopyNonLazyBinder AsCached()
        {
            Info.Scope = ScopeTypes.Cached;
            return this;
        }

        public ScopeConcreteIdArgConditionCopyNonLazyBinder AsTransient()
        {
            Info.Scope = ScopeTypes.Transient;
            return this;
        }

        public ScopeConcreteIdArgConditionCopyNonLazyBinder NonLazy()
        {
            Info.NonLazy = true;
            return this;
        }

        public ScopeConcreteIdArgConditionCopyNonLazyBinder Lazy()
        {
            Info.NonLazy = false;
            return this;
        }

        public ScopeConcreteIdArgConditionCopyNonLazyBinder CopyIntoAllSubContainers()
        {
            Info.CopyIntoSubContainers = true;
            return this;
        }

        public ScopeConcreteIdArgConditionCopyNonLazyBinder WithArguments(params object[] args)
        {
            Info.Arguments = args;
            return this;
        }

        public ScopeConcreteIdArgConditionCopyNonLazyBinder When(BindingCondition condition)
        {
            Info.Condition = condition;
            return this;
        }

        public ScopeConcreteIdArgConditionCopyNonLazyBinder WhenInjectedInto<T>()
        {
            return WhenInjectedInto(typeof(T));
        }

        /// <summary>Limits the binding to injections into the given types and their subtypes.</summary>
        public ScopeConcreteIdArgConditionCopyNonLazyBinder WhenInjectedInto(params Type[] targets)
        {
            return When(c => c.ObjectType != null && targets.Any(t => t.IsAssignableFrom(c.ObjectType)));
        }

        public ScopeConcreteIdArgConditionCopyNonLazyBinder WithGameObjectName(string gameObjectName)
        {
            Info.GameObjectName = gameObjectName;
            return this;
        }

        public ScopeConcreteIdArgConditionCopyNonLazyBinder UnderTransform(Transform parent)
        {
            Info.Parent = c => parent;
            return this;
        }

        public ScopeConcreteIdArgConditionCopyNonLazyBinder UnderTransform(Func<InjectContext, Transform> parentGetter)
        {
            Info.Parent = parentGetter;
            return this;
        }

        public ScopeConcreteIdArgConditionCopyNonLazyBinder FromNew()
        {
            Info.Kind = ToKinds.New;
            return this;
        }

        /// <summary>Forwards to whatever the container resolves for the concrete type.</summary>
        public ScopeConcreteIdArgConditionCopyNonLazyBinder FromResolve()
        {
            return FromResolve(null);
        }

        public ScopeConcreteIdArgConditionCopyNonLazyBinder FromResolve(object subIdentifier)
        {
            Info.Kind = ToKinds.Resolve;
            Info.ResolveId = subIdentifier;
            return this;
        }

        public ScopeConcreteIdArgConditionCopyNonLazyBinder FromComponentInNewPrefab(UnityEngine.Object prefab)
        {
            if (prefab == null) throw new ZenjectException("Received null prefab during bind command");
            Info.Kind = ToKinds.PrefabComponent;
            Info.Prefab = prefab;
            return this;
        }

        public ScopeConcreteIdArgConditionCopyNonLazyBinder FromComponentInNewPrefabResource(string resourcePath)
        {
            Info.Kind = ToKinds.PrefabResourceComponent;
            Info.ResourcePath = resourcePath;
            return this;
        }

        public ScopeConcreteIdArgConditionCopyNonLazyBinder FromNewComponentOnNewGameObject()
        {
            Info.Kind = ToKinds.NewGameObjectComponent;
            return this;
        }

        public ScopeConcreteIdArgConditionCopyNonLazyBinder FromNewScriptableObjectResource(string resourcePath)
        {
            Info.Kind = ToKinds.ScriptableObjectResource;
            Info.ResourcePath = resourcePath;
            return this;
        }

        internal ScopeConcreteIdArgConditionCopyNonLazyBinder FromInstanceInternal(object instance)
        {
            Info.Kind = ToKinds.Instance;
            Info.Instance = instance;
            Container.QueueForInject(instance);
            return this;
        }
    }

    public class FromBinderGeneric<TContract> : ScopeConcreteIdArgConditionCopyNonLazyBinder
    {
        internal FromBinderGeneric(DiContainer container, BindInfo info) : base(container, info)
        {
        }

        public ScopeConcreteIdArgConditionCopyNonLazyBinder FromInstance(TContract instance)
        {
            return FromInstanceInternal(instance);
        }

        public ScopeConcreteIdArgConditionCopyNonLazyBinder FromMethod(Func<InjectContext, TContract> method)
        {
            Info.Kind = ToKinds.Method;
            Info.Method = c => method(c);
            return this;
        }

        public ScopeConcreteIdArgConditionCopyNonLazyBinder FromMethod(Func<TContract> method)
        {
            Info.Kind = ToKinds.Method;
            Info.Method = c => method();
            return this;
        }

        public ScopeConcreteIdArgConditionCopyNonLazyBinder FromResolveGetter<TObj>(Func<TObj, TContract> method)
        {
            Info.Kind = ToKinds.Method;
            Info.Method = c => method(c.Container.Resolve<TObj>());
            return this;
        }
    }

    public class ConcreteIdBinderGeneric<TContract> : FromBinderGeneric<TContract>
    {
        internal ConcreteIdBinderGeneric(DiContainer container, BindInfo info) : base(container, info)
        {
        }

        public new ConcreteIdBinderGeneric<TContract> WithId(object identifier)
        {
            Info.Id = identifier;
            return this;
        }

        public FromBinderGeneric<TContract> ToSelf()
        {
            Info.Concrete = typeof(TContract);
            return this;
        }

        public FromBinderGeneric<TConcrete> To<TConcrete>() where TConcrete : TContract
        {
            Info.Concrete = typeof(TConcrete);
            return new FromBinderGeneric<TConcrete>(Container, Info);
        }

        public ScopeConcreteIdArgConditionCopyNonLazyBinder To(Type concreteType)
        {
            if (!typeof(TContract).IsAssignableFrom(concreteType))
            {
                throw new ZenjectException("Invalid type given during bind command.  Expected type '" + concreteType + "' to derive from type '" + typeof(TContract) + "'");
            }
            Info.Concrete = concreteType;
            return this;
        }
    }

    /// <summary>The product part of BindFactory: how each Create makes its value.</summary>
    public class FactoryFromBinder<TContract> : ScopeConcreteIdArgConditionCopyNonLazyBinder
    {
        internal FactoryFromBinder(DiContainer container, BindInfo info) : base(container, info)
        {
        }

        public ScopeConcreteIdArgConditionCopyNonLazyBinder FromFactory<TFactory>() where TFactory : IFactory
        {
            Info.Kind = ToKinds.CustomFactory;
            Info.CustomFactoryType = typeof(TFactory);
            return this;
        }

        public ScopeConcreteIdArgConditionCopyNonLazyBinder FromMethod(Func<DiContainer, TContract> method)
        {
            Info.Kind = ToKinds.Method;
            Info.Method = c => method(c.Container);
            return this;
        }
    }

    public class MemoryPoolIdInitialSizeMaxSizeBinder<TContract> : FactoryFromBinder<TContract>
    {
        internal MemoryPoolIdInitialSizeMaxSizeBinder(DiContainer container, BindInfo info) : base(container, info)
        {
        }

        public new MemoryPoolIdInitialSizeMaxSizeBinder<TContract> WithId(object identifier)
        {
            Info.Id = identifier;
            return this;
        }

        public MemoryPoolIdInitialSizeMaxSizeBinder<TContract> WithInitialSize(int size)
        {
            Info.PoolSettings.InitialSize = size;
            return this;
        }

        public MemoryPoolIdInitialSizeMaxSizeBinder<TContract> WithMaxSize(int size)
        {
            Info.PoolSettings.MaxSize = size;
            return this;
        }

        public MemoryPoolIdInitialSizeMaxSizeBinder<TContract> WithFixedSize(int size)
        {
            Info.PoolSettings.InitialSize = size;
            Info.PoolSettings.MaxSize = size;
            Info.PoolSettings.ExpandMethod = PoolExpandMethods.Disabled;
            return this;
        }

        public MemoryPoolIdInitialSizeMaxSizeBinder<TContract> ExpandByOneAtATime()
        {
            Info.PoolSettings.ExpandMethod = PoolExpandMethods.OneAtATime;
            return this;
        }

        public MemoryPoolIdInitialSizeMaxSizeBinder<TContract> ExpandByDoubling()
        {
            Info.PoolSettings.ExpandMethod = PoolExpandMethods.Double;
            return this;
        }
    }
}
