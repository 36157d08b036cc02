using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace CaldaNex
{
    /// <summary>
    /// A pool of prefab instances kept apart by key (one prefab per key). Spawn reuses an
    /// instance of that key that was despawned, or has the factory make one, then activates it
    /// and passes it the spawn parameter; DeSpawn hands it back for reuse.
    /// </summary>
    public class MultiPrefabPool<TKey, TParam, TValue> where TValue : Component, IPoolable<TParam>
    {
        private readonly PlaceholderFactory<TKey, TValue> _factory;
        private readonly Dictionary<TKey, Stack<TValue>> _inactive = new Dictionary<TKey, Stack<TValue>>();

        public MultiPrefabPool(DiContainer container, MemoryPoolSettings settings, PlaceholderFactory<TKey, TValue> factory)
        {
            _factory = factory;
        }

        /// <summary>
        /// Returns null when the factory cannot make an instance for the key.
        /// </summary>
        public TValue Spawn(TKey key, TParam param)
        {
            TValue item = null;
            if (_inactive.TryGetValue(key, out var stack))
            {
                while (item == null && stack.Count > 0)
                {
                    item = stack.Pop();
                }
            }

            if (item == null)
            {
                item = _factory.Create(key);
                if (item == null)
                {
                    return null;
                }
            }

            item.gameObject.SetActive(true);
            item.OnSpawned(param);
            return item;
        }

        public void DeSpawn(TKey key, TValue item)
        {
            item.OnDespawned();
            if (!_inactive.TryGetValue(key, out var stack))
            {
                stack = new Stack<TValue>();
                _inactive.Add(key, stack);
            }

            if (!stack.Contains(item))
            {
                stack.Push(item);
            }
        }

        /// <summary>
        /// Destroys every despawned instance.
        /// </summary>
        public void ClearAll()
        {
            foreach (var stack in _inactive.Values)
            {
                foreach (var item in stack)
                {
                    if (item != null)
                    {
                        Object.Destroy(item.gameObject);
                    }
                }
            }

            _inactive.Clear();
        }
    }
}
