// Stand-in for Zenject's factories: IFactory, PlaceholderFactory (up to 5 arguments) and the old Factory name.
using System;
using System.Collections.Generic;

namespace Zenject
{
    public interface IFactory
    {
    }

    public interface IFactory<out TValue> : IFactory
    {
        TValue Create();
    }

    public interface IFactory<in TParam1, out TValue> : IFactory
    {
        TValue Create(TParam1 param1);
    }

    public interface IFactory<in TParam1, in TParam2, out TValue> : IFactory
    {
        TValue Create(TParam1 param1, TParam2 param2);
    }

    public interface IFactory<in TParam1, in TParam2, in TParam3, out TValue> : IFactory
    {
        TValue Create(TParam1 param1, TParam2 param2, TParam3 param3);
    }

    public interface IFactory<in TParam1, in TParam2, in TParam3, in TParam4, out TValue> : IFactory
    {
        TValue Create(TParam1 param1, TParam2 param2, TParam3 param3, TParam4 param4);
    }

    public interface IFactory<in TParam1, in TParam2, in TParam3, in TParam4, in TParam5, out TValue> : IFactory
    {
        TValue Create(TParam1 param1, TParam2 param2, TParam3 param3, TParam4 param4, TParam5 param5);
    }

    /// <summary>A factory bound with BindFactory: Create hands its arguments, typed and in order, to the binding's provider.</summary>
    public abstract class PlaceholderFactoryBase<TValue> : IProviderTarget
    {
        private Func<List<TypeValuePair>, object> _provider;

        /// <summary>
        /// Zenject's PlaceholderFactoryBase receives its provider and inject context through an
        /// injected Construct method. This stub takes only a provider delegate, through this
        /// explicit IProviderTarget setter, so a factory built any other way keeps a null provider.
        /// </summary>
        Func<List<TypeValuePair>, object> IProviderTarget.Provider
        {
            set { _provider = value; }
        }

        internal TValue CreateInternal(List<TypeValuePair> args)
        {
            if (_provider == null) throw new ZenjectException("Factory '" + GetType() + "' was not made by a BindFactory binding, so it has nothing to create with");
            // In this stub, an exception from the provider reaches the caller unchanged. Zenject
            // instead catches it and throws a ZenjectException naming the value type and the
            // factory, with the original exception as the inner one.
            return (TValue)_provider(args);
        }
    }

    public class PlaceholderFactory<TValue> : PlaceholderFactoryBase<TValue>, IFactory<TValue>
    {
        public virtual TValue Create()
        {
            return CreateInternal(new List<TypeValuePair> { });
        }
    }

    public class PlaceholderFactory<TParam1, TValue> : PlaceholderFactoryBase<TValue>, IFactory<TParam1, TValue>
    {
        public virtual TValue Create(TParam1 param1)
        {
            return CreateInternal(new List<TypeValuePair> { new TypeValuePair(typeof(TParam1), param1) });
        }
    }

    public class PlaceholderFactory<TParam1, TParam2, TValue> : PlaceholderFactoryBase<TValue>, IFactory<TParam1, TParam2, TValue>
    {
        public virtual TValue Create(TParam1 param1, TParam2 param2)
        {
            return CreateInternal(new List<TypeValuePair> { new TypeValuePair(typeof(TParam1), param1), new TypeValuePair(typeof(TParam2), param2) });
        }
    }

    public class PlaceholderFactory<TParam1, TParam2, TParam3, TValue> : PlaceholderFactoryBase<TValue>, IFactory<TParam1, TParam2, TParam3, TValue>
    {
        public virtual TValue Create(TParam1 param1, TParam2 param2, TParam3 param3)
        {
            return CreateInternal(new List<TypeValuePair> { new TypeValuePair(typeof(TParam1), param1), new TypeValuePair(typeof(TParam2), param2), new TypeValuePair(typeof(TParam3), param3) });
        }
    }

    public class PlaceholderFactory<TParam1, TParam2, TParam3, TParam4, TValue> : PlaceholderFactoryBase<TValue>, IFactory<TParam1, TParam2, TParam3, TParam4, TValue>
    {
        public virtual TValue Create(TParam1 param1, TParam2 param2, TParam3 param3, TParam4 param4)
        {
            return CreateInternal(new List<TypeValuePair> { new TypeValuePair(typeof(TParam1), param1), new TypeValuePair(typeof(TParam2), param2), new TypeValuePair(typeof(TParam3), param3), new TypeValuePair(typeof(TParam4), param4) });
        }
    }

    public class PlaceholderFactory<TParam1, TParam2, TParam3, TParam4, TParam5, TValue> : PlaceholderFactoryBase<TValue>, IFactory<TParam1, TParam2, TParam3, TParam4, TParam5, TValue>
    {
        public virtual TValue Create(TParam1 param1, TParam2 param2, TParam3 param3, TParam4 param4, TParam5 param5)
        {
            return CreateInternal(new List<TypeValuePair> { new TypeValuePair(typeof(TParam1), param1), new TypeValuePair(typeof(TParam2), param2), new TypeValuePair(typeof(TParam3), param3), new TypeValuePair(typeof(TParam4), param4), new TypeValuePair(typeof(TParam5), param5) });
        }
    }

    [Obsolete("Zenject.Factory has been renamed to PlaceholderFactory")]
    public class Factory<TValue> : PlaceholderFactory<TValue>
    {
    }

    [Obsolete("Zenject.Factory has been renamed to PlaceholderFactory")]
    public class Factory<TParam1, TValue> : PlaceholderFactory<TParam1, TValue>
    {
    }

    [Obsolete("Zenject.Factory has been renamed to PlaceholderFactory")]
    public class Factory<TParam1, TParam2, TValue> : PlaceholderFactory<TParam1, TParam2, TValue>
    {
    }

    [Obsolete("Zenject.Factory has been renamed to PlaceholderFactory")]
    public class Factory<TParam1, TParam2, TParam3, TValue> : PlaceholderFactory<TParam1, TParam2, TParam3, TValue>
    {
    }

    [Obsolete("Zenject.Factory has been renamed to PlaceholderFactory")]
    public class Factory<TParam1, TParam2, TParam3, TParam4, TValue> : PlaceholderFactory<TParam1, TParam2, TParam3, TParam4, TValue>
    {
    }

    [Obsolete("Zenject.Factory has been renamed to PlaceholderFactory")]
    public class Factory<TParam1, TParam2, TParam3, TParam4, TParam5, TValue> : PlaceholderFactory<TParam1, TParam2, TParam3, TParam4, TParam5, TValue>
    {
    }
}
