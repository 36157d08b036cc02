// Stand-in for Unity's serializer: serialized defaults for new objects, and the copy Instantiate makes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Serializer
    {
        /// <summary>
        /// Nesting of [Serializable] classes stops after this many levels here; Unity's serializer
        /// stops at a depth of 10.
        /// </summary>
        private const int MaxDepth = 7;
        private static readonly HashSet<Type> CoreTypes = new HashSet<Type>
        {
            typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(RectTransform), typeof(ScriptableObject), typeof(GameObject)
        };
        private static readonly Dictionary<Type, FieldInfo[]> FieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static FieldInfo[] SerializedFields(Type type)
        {
            lock (FieldCache)
            {
                if (FieldCache.TryGetValue(type, out FieldInfo[] cached)) return cached;
                var list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(object) && !CoreTypes.Contains(t); t = t.BaseType)
                {
                    // The stand-ins' own components keep their state in plain fields and auto-properties.
                    bool standIn = t.Assembly == typeof(Object).Assembly;
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsInitOnly || f.IsNotSerialized || !IsSerializable(f.FieldType)) continue;
                        if (standIn) { list.Add(f); continue; }
                        // Backing fields of auto-properties are skipped even when marked [field:
                        // SerializeField]; Unity serializes such backing fields.
                        if (f.IsDefined(typeof(System.Runtime.CompilerServices.CompilerGeneratedAttribute), false)) continue;
                        if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                        list.Add(f);
                    }
                }
                return FieldCache[type] = list.ToArray();
            }
        }

        private static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsGenericTypeDefinition) return false;
            // Any other [Serializable] type counts here, so a Dictionary<TKey,TValue> field is
            // filled and copied, as an empty dictionary since its own fields are private and
            // unmarked; Unity does not serialize dictionaries.
            return t.IsSerializable && !t.IsAbstract;
        }

        private static bool IsPlainSerializableClass(Type t)
        {
            return t.IsClass && t != typeof(string) && !t.IsArray && !typeof(Object).IsAssignableFrom(t) && !t.IsAbstract
                   && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) && t.IsSerializable
                   && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
        }

        /// <summary>Fills null serialized strings, arrays, lists and [Serializable] classes as Unity's deserializer would.</summary>
        internal static void ApplyDefaults(object target)
        {
            ApplyDefaults(target, 0);
        }

        private static void ApplyDefaults(object target, int depth)
        {
            if (depth > MaxDepth) return;
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                object value = f.GetValue(target);
                Type t = f.FieldType;
                if (value == null)
                {
                    if (t == typeof(string)) value = "";
                    else if (t.IsArray) value = Array.CreateInstance(t.GetElementType(), 0);
                    else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) value = Activator.CreateInstance(t);
                    else if (IsPlainSerializableClass(t) && depth < MaxDepth) value = Activator.CreateInstance(t, true);
                    if (value == null) continue;
                    f.SetValue(target, value);
                }
                if (IsPlainSerializableClass(t)) ApplyDefaults(value, depth + 1);
            }
        }

        internal static GameObject CloneTree(GameObject source, out Dictionary<Object, Object> map)
        {
            map = new Dictionary<Object, Object>();
            var pairs = new List<(Component From, Component To)>();
            GameObject root = CopyObjects(source, null, map, pairs);
            foreach (var (from, to) in pairs)
            {
                CopyFields(from, to, map);
            }
            return root;
        }

        private static GameObject CopyObjects(GameObject source, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var copy = new GameObject(source.name, 0, false);
            copy.tag = source.tag;
            copy.layer = source.layer;
            if (!source.activeSelf) copy.SetActive(false);
            map[source] = copy;
            foreach (Component c in source.ComponentList)
            {
                if (c._destroyed) continue;
                Component to = c is Transform ? (c is RectTransform ? copy.AddComponentInternal(typeof(RectTransform), false) : copy.transform) : copy.AddComponentInternal(c.GetType(), false);
                map[c] = to;
                if (c is Transform from)
                {
                    var t = (Transform)to;
                    t.localPosition = from.localPosition;
                    t.localRotation = from.localRotation;
                    t.localScale = from.localScale;
                    if (from is RectTransform rf && t is RectTransform rt)
                    {
                        rt.anchorMin = rf.anchorMin;
                        rt.anchorMax = rf.anchorMax;
                        rt.pivot = rf.pivot;
                        rt.sizeDelta = rf.sizeDelta;
                    }
                }
                else
                {
                    if (c is Behaviour b) ((Behaviour)to).enabled = b.enabled;
                    pairs.Add((c, to));
                }
            }
            if (parent != null) copy.transform.SetParent(parent, false);
            foreach (Transform child in source.transform.Children)
            {
                CopyObjects(child.gameObject, copy.transform, map, pairs);
            }
            return copy;
        }

        internal static Object CloneAsset(Object original)
        {
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                CopyFields(so, copy, new Dictionary<Object, Object>());
                copy.name = so.name + "(Clone)";
                Engine.Call(copy, "Awake");
                Engine.Call(copy, "OnEnable");
                return copy;
            }
            Object shallow = original.CloneShallow();
            shallow.name = original.name + "(Clone)";
            return shallow;
        }

        private static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
            {
                f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map, 0));
            }
        }

        private static object CopyValue(object value, Type type, Dictionary<Object, Object> map, int depth)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string) return value;
            if (value is Array array)
            {
                Type element = t.GetElementType();
                Array copy = Array.CreateInstance(element, array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), element, map, depth + 1), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                Type element = t.GetGenericArguments()[0];
                foreach (object item in (IList)value) list.Add(CopyValue(item, element, map, depth + 1));
                return list;
            }
            // A [Serializable] struct is copied as a whole value, so Object references in it are
            // not remapped and lists or arrays in it are shared with the source; Unity copies and
            // remaps struct fields as it does class fields.
            if (depth > MaxDepth || t.IsValueType || !IsPlainSerializableClass(t)) return value;
            object instance = Activator.CreateInstance(t, true);
            CopyFields(value, instance, map);
            if (value is Events.UnityEventBase from)
            {
                // Listeners on the prefab's own objects are its inspector wiring: the copy calls the copied objects.
                foreach (Delegate d in from.Listeners)
                {
                    if (d.Target is Object target && map.TryGetValue(target, out Object mapped)) ((Events.UnityEventBase)instance).Listeners.Add(Delegate.CreateDelegate(d.GetType(), mapped, d.Method));
                }
            }
            return instance;
        }
    }
}
