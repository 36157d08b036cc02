// Stand-in for Zenject's memory pools: MemoryPool and MonoMemoryPool (up to 4 spawn arguments), settings, IPoolable.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zenject
{
    public enum PoolExpandMethods
    {
        OneAtATime,
        Double,
        Disabled
    }

    [Serializable]
    public class MemoryPoolSettings
    {
        public int InitialSize;
        public int MaxSize = int.MaxValue;
        public PoolExpandMethods ExpandMethod = PoolExpandMethods.OneAtATime;

        public MemoryPoolSettings()
        {
        }

        public MemoryPoolSettings(int initialSize, int maxSize, PoolExpandMethods expandMethod)
        {
            InitialSize = initialSize;
            MaxSize = maxSize;
            ExpandMethod = expandMethod;
        }
    }

    public interface IMemoryPool
    {
        int NumTotal { get; }
        int NumActive { get; }
        int NumInactive { get; }
        Type ItemType { get; }
        void Resize(int desiredPoolSize);
        void Clear();
        void ExpandBy(int numToAdd);
        void ShrinkBy(int numToRemove);
        void Despawn(object obj);
    }

    public interface IPoolable
    {
        void OnDespawned();
        void OnSpawned();
    }

    public interface IPoolable<TParam1>
    {
        void OnDespawned();
        void OnSpawned(TParam1 p1);
    }

    /// <summary>Keeps despawned items and hands them out again; makes new ones through the binding's From* when empty.</summary>
    public abstract class MemoryPoolBase<TContract> : IMemoryPool, IPoolSetup
    {
        private readonly Stack<TContract> _inactiveItems = new Stack<TContract>();
        private Func<object> _create;
        private MemoryPoolSettings _settings = new MemoryPoolSettings();
        private int _activeCount;

        /// <summary>
        /// Zenject's pools receive their factory and settings through an injected Construct method
        /// and skip the initial fill while the container is validating. This stub takes a create
        /// delegate through IPoolSetup instead and always builds InitialSize items at once, each
        /// passing through OnCreated.
        /// </summary>
        void IPoolSetup.Setup(Func<object> create, MemoryPoolSettings settings)
        {
            _create = create;
            _settings = settings ?? new MemoryPoolSettings();
            for (int i = 0; i < _settings.InitialSize; i++) _inactiveItems.Push(AllocNew());
        }

        public IEnumerable<TContract> InactiveItems
        {
            get { return _inactiveItems; }
        }

        public int NumTotal
        {
            get { return NumInactive + NumActive; }
        }

        public int NumInactive
        {
            get { return _inactiveItems.Count; }
        }

        public int NumActive
        {
            get { return _activeCount; }
        }

        public Type ItemType
        {
            get { return typeof(TContract); }
        }

        private TContract AllocNew()
        {
            if (_create == null) throw new ZenjectException("Pool '" + GetType() + "' was not made by a BindMemoryPool binding, so it has nothing to create with");
            // If the create delegate throws, the exception propagates unchanged here, whereas
            // Zenject wraps it in a ZenjectException naming the item type and the pool.
            var item = (TContract)_create();
            if (item == null) throw new ZenjectException("Factory '" + GetType() + "' returned null value when creating via pool");
            OnCreated(item);
            return item;
        }

        protected TContract GetInternal()
        {
            if (_inactiveItems.Count == 0) ExpandPool();
            TContract item = _inactiveItems.Pop();
            _activeCount++;
            OnSpawned(item);
            return item;
        }

        private void ExpandPool()
        {
            switch (_settings.ExpandMethod)
            {
                case PoolExpandMethods.Disabled:
                    throw new ZenjectException("Pool factory '" + GetType() + "' exceeded its fixed size of '" + _settings.InitialSize + "'!");
                case PoolExpandMethods.Double:
                    ExpandBy(Math.Max(1, NumTotal));
                    break;
                default:
                    ExpandBy(1);
                    break;
            }
        }

        public void Despawn(TContract item)
        {
            if (_inactiveItems.Contains(item)) throw new ZenjectException("Tried to return an item to pool " + GetType() + " twice");
            _activeCount--;
            _inactiveItems.Push(item);
            OnDespawned(item);
            if (_inactiveItems.Count > _settings.MaxSize) Resize(_settings.MaxSize);
        }

        void IMemoryPool.Despawn(object item)
        {
            Despawn((TContract)item);
        }

        public void Resize(int desiredPoolSize)
        {
            if (desiredPoolSize < 0) throw new ZenjectException("Attempted to resize the pool to a negative amount");
            while (_inactiveItems.Count > desiredPoolSize) OnDestroyed(_inactiveItems.Pop());
            while (desiredPoolSize > _inactiveItems.Count) _inactiveItems.Push(AllocNew());
        }

        public void Clear()
        {
            Resize(0);
        }

        public void ExpandBy(int numToAdd)
        {
            Resize(_inactiveItems.Count + numToAdd);
        }

        public void ShrinkBy(int numToRemove)
        {
            Resize(_inactiveItems.Count - numToRemove);
        }

        protected virtual void OnCreated(TContract item)
        {
        }

        protected virtual void OnDestroyed(TContract item)
        {
        }

        protected virtual void OnSpawned(TContract item)
        {
        }

        protected virtual void OnDespawned(TContract item)
        {
        }
    }

    /// <summary>Spawn takes an item (OnSpawned), then hands the arguments to Reinitialize.</summary>
    public class MemoryPool<TValue> : MemoryPoolBase<TValue>
    {
        public TValue Spawn()
        {
            TValue item = GetInternal();
            // Reinitialize always runs in this stub, as in every Spawn below. Zenject's MemoryPool
            // skips it while its container is validating.
            Reinitialize(item);
            return item;
        }

        protected virtual void Reinitialize(TValue item)
        {
        }
    }

    /// <summary>Spawn takes an item (OnSpawned), then hands the arguments to Reinitialize.</summary>
    public class MemoryPool<TParam1, TValue> : MemoryPoolBase<TValue>
    {
        public TValue Spawn(TParam1 param1)
        {
            TValue item = GetInternal();
            Reinitialize(param1, item);
            return item;
        }

        protected virtual void Reinitialize(TParam1 p1, TValue item)
        {
        }
    }

    /// <summary>Spawn takes an item (OnSpawned), then hands the arguments to Reinitialize.</summary>
    public class MemoryPool<TParam1, TParam2, TValue> : MemoryPoolBase<TValue>
    {
        public TValue Spawn(TParam1 param1, TParam2 param2)
        {
            TValue item = GetInternal();
            Reinitialize(param1, param2, item);
            return item;
        }

        protected virtual void Reinitialize(TParam1 p1, TParam2 p2, TValue item)
        {
        }
    }

    /// <summary>Spawn takes an item (OnSpawned), then hands the arguments to Reinitialize.</summary>
    public class MemoryPool<TParam1, TParam2, TParam3, TValue> : MemoryPoolBase<TValue>
    {
        public TValue Spawn(TParam1 param1, TParam2 param2, TParam3 param3)
        {
            TValue item = GetInternal();
            Reinitialize(param1, param2, param3, item);
            return item;
        }

        protected virtual void Reinitialize(TParam1 p1, TParam2 p2, TParam3 p3, TValue item)
        {
        }
    }

    /// <summary>Spawn takes an item (OnSpawned), then hands the arguments to Reinitialize.</summary>
    public class MemoryPool<TParam1, TParam2, TParam3, TParam4, TValue> : MemoryPoolBase<TValue>
    {
        public TValue Spawn(TParam1 param1, TParam2 param2, TParam3 param3, TParam4 param4)
        {
            TValue item = GetInternal();
            Reinitialize(param1, param2, param3, param4, item);
            return item;
        }

        protected virtual void Reinitialize(TParam1 p1, TParam2 p2, TParam3 p3, TParam4 p4, TValue item)
        {
        }
    }

    public class MonoMemoryPool<TValue> : MemoryPool<TValue> where TValue : Component
    {
        private Transform _originalParent;

        protected override void OnCreated(TValue item)
        {
            item.gameObject.SetActive(false);
            _originalParent = item.transform.parent;
        }

        protected override void OnDestroyed(TValue item)
        {
            UnityEngine.Object.Destroy(item.gameObject);
        }

        protected override void OnSpawned(TValue item)
        {
            item.gameObject.SetActive(true);
        }

        protected override void OnDespawned(TValue item)
        {
            item.gameObject.SetActive(false);
            if (item.transform.parent != _originalParent) item.transform.SetParent(_originalParent, false);
        }
    }

    public class MonoMemoryPool<TParam1, TValue> : MemoryPool<TParam1, TValue> where TValue : Component
    {
        private Transform _originalParent;

        protected override void OnCreated(TValue item)
        {
            item.gameObject.SetActive(false);
            _originalParent = item.transform.parent;
        }

        protected override void OnDestroyed(TValue item)
        {
            UnityEngine.Object.Destroy(item.gameObject);
        }

        protected override void OnSpawned(TValue item)
        {
            item.gameObject.SetActive(true);
        }

        protected override void OnDespawned(TValue item)
        {
            item.gameObject.SetActive(false);
            if (item.transform.parent != _originalParent) item.transform.SetParent(_originalParent, false);
        }
    }

    public class MonoMemoryPool<TParam1, TParam2, TValue> : MemoryPool<TParam1, TParam2, TValue> where TValue : Component
    {
        private Transform _originalParent;

        protected override void OnCreated(TValue item)
        {
            item.gameObject.SetActive(false);
            _originalParent = item.transform.parent;
        }

        protected override void OnDestroyed(TValue item)
        {
            UnityEngine.Object.Destroy(item.gameObject);
        }

        protected override void OnSpawned(TValue item)
        {
            item.gameObject.SetActive(true);
        }

        protected override void OnDespawned(TValue item)
        {
            item.gameObject.SetActive(false);
            if (item.transform.parent != _originalParent) item.transform.SetParent(_originalParent, false);
        }
    }

    public class MonoMemoryPool<TParam1, TParam2, TParam3, TValue> : MemoryPool<TParam1, TParam2, TParam3, TValue> where TValue : Component
    {
        private Transform _originalParent;

        protected override void OnCreated(TValue item)
        {
            item.gameObject.SetActive(false);
            _originalParent = item.transform.parent;
        }

        protected override void OnDestroyed(TValue item)
        {
            UnityEngine.Object.Destroy(item.gameObject);
        }

        protected override void OnSpawned(TValue item)
        {
            item.gameObject.SetActive(true);
        }

        protected override void OnDespawned(TValue item)
        {
            item.gameObject.SetActive(false);
            if (item.transform.parent != _originalParent) item.transform.SetParent(_originalParent, false);
        }
    }

    public class MonoMemoryPool<TParam1, TParam2, TParam3, TParam4, TValue> : MemoryPool<TParam1, TParam2, TParam3, TParam4, TValue> where TValue : Component
    {
        private Transform _originalParent;

        protected override void OnCreated(TValue item)
        {
            item.gameObject.SetActive(false);
            _originalParent = item.transform.parent;
        }

        protected override void OnDestroyed(TValue item)
        {
            UnityEngine.Object.Destroy(item.gameObject);
        }

        protected override void OnSpawned(TValue item)
        {
            item.gameObject.SetActive(true);
        }

        protected override void OnDespawned(TValue item)
        {
            item.gameObject.SetActive(false);
            if (item.transform.parent != _originalParent) item.transform.SetParent(_originalParent, false);
        }
    }
}
