// Stand-in for Zenject's SignalBus and SignalBusInstaller: declared signals delivered to their subscribers by type.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenject
{
    /// <summary>Signals are declared on a container (DeclareSignal); a bus serves the signals its container declares
    /// and hands the others to the bus of the parent container.</summary>
    public class SignalBus
    {
        private sealed class Subscription
        {
            public Delegate Callback;
            public Action<object> Handler;
            public bool Removed;
        }

        private readonly DiContainer _container;
        private readonly SignalBus _parentBus;
        private readonly Dictionary<Type, List<Subscription>> _subscriptions = new Dictionary<Type, List<Subscription>>();

        /// <summary>
        /// Unlike Zenject's SignalBus, this stub finds declarations only in its container's
        /// DeclaredSignals and matches a signal by its exact type alone. Zenject also lets a signal
        /// carry an identifier (FireId, SubscribeId), which this stub does not offer.
        /// </summary>
        public SignalBus(DiContainer container, [InjectOptional(Source = InjectSources.Parent)] SignalBus parentBus)
        {
            _container = container;
            _parentBus = parentBus;
        }

        private SignalBus Owner(Type signalType)
        {
            return _container.DeclaredSignals.Contains(signalType) ? this : _parentBus?.Owner(signalType);
        }

        public bool IsSignalDeclared<TSignal>()
        {
            return Owner(typeof(TSignal)) != null;
        }

        public void Fire<TSignal>()
        {
            InternalFire(typeof(TSignal), NewSignal(typeof(TSignal)), true);
        }

        public void Fire<TSignal>(TSignal signal)
        {
            InternalFire(typeof(TSignal), signal, true);
        }

        public void Fire(object signal)
        {
            InternalFire(signal.GetType(), signal, true);
        }

        public void TryFire<TSignal>()
        {
            InternalFire(typeof(TSignal), NewSignal(typeof(TSignal)), false);
        }

        public void TryFire<TSignal>(TSignal signal)
        {
            InternalFire(typeof(TSignal), signal, false);
        }

        public void TryFire(object signal)
        {
            InternalFire(signal.GetType(), signal, false);
        }

        private static object NewSignal(Type type)
        {
            return type.IsValueType || type.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(type) : null;
        }

        /// <summary>
        /// Subscribers always run at once here, inside the Fire call. A Zenject declaration can
        /// instead run them later (RunAsync), and this stub has no counterpart for that.
        /// </summary>
        private void InternalFire(Type signalType, object signal, bool requireDeclaration)
        {
            SignalBus owner = Owner(signalType);
            if (owner == null)
            {
                if (requireDeclaration) throw new ZenjectException("Fired undeclared signal '" + signalType + "'!");
                return;
            }
            if (!owner._subscriptions.TryGetValue(signalType, out List<Subscription> list)) return;
            foreach (Subscription s in list.ToArray())
            {
                if (!s.Removed) s.Handler(signal);
            }
        }

        public void Subscribe<TSignal>(Action callback)
        {
            Add(typeof(TSignal), callback, o => callback());
        }

        public void Subscribe<TSignal>(Action<TSignal> callback)
        {
            Add(typeof(TSignal), callback, o => callback((TSignal)o));
        }

        public void Subscribe(Type signalType, Action<object> callback)
        {
            Add(signalType, callback, callback);
        }

        public void Unsubscribe<TSignal>(Action callback)
        {
            Remove(typeof(TSignal), callback, true);
        }

        public void Unsubscribe<TSignal>(Action<TSignal> callback)
        {
            Remove(typeof(TSignal), callback, true);
        }

        public void Unsubscribe(Type signalType, Action<object> callback)
        {
            Remove(signalType, callback, true);
        }

        public void TryUnsubscribe<TSignal>(Action callback)
        {
            Remove(typeof(TSignal), callback, false);
        }

        public void TryUnsubscribe<TSignal>(Action<TSignal> callback)
        {
            Remove(typeof(TSignal), callback, false);
        }

        public void TryUnsubscribe(Type signalType, Action<object> callback)
        {
            Remove(signalType, callback, false);
        }

        private void Add(Type signalType, Delegate callback, Action<object> handler)
        {
            SignalBus owner = Owner(signalType);
            if (owner == null) throw new ZenjectException("Tried subscribing to undeclared signal '" + signalType + "'!");
            if (!owner._subscriptions.TryGetValue(signalType, out List<Subscription> list))
            {
                owner._subscriptions[signalType] = list = new List<Subscription>();
            }
            if (list.Any(s => s.Callback.Equals(callback))) throw new ZenjectException("Tried subscribing to the same signal '" + signalType + "' with the same callback twice");
            list.Add(new Subscription { Callback = callback, Handler = handler });
        }

        private void Remove(Type signalType, Delegate callback, bool throwIfMissing)
        {
            SignalBus owner = Owner(signalType);
            Subscription found = null;
            if (owner != null && owner._subscriptions.TryGetValue(signalType, out List<Subscription> list))
            {
                found = list.FirstOrDefault(s => s.Callback.Equals(callback));
                if (found != null)
                {
                    found.Removed = true;
                    list.Remove(found);
                }
            }
            if (found == null && throwIfMissing)
            {
                throw new ZenjectException("Called unsubscribe for signal '" + signalType + "' but could not find corresponding subscribe. If this is intentional, call TryUnsubscribe instead.");
            }
        }
    }

    public class SignalBusInstaller : Installer<SignalBusInstaller>
    {
        public override void InstallBindings()
        {
            Container.Bind<SignalBus>().AsSingle();
        }
    }
}
