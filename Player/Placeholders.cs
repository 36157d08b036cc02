using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using I2.Loc;
using TMPro;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// Gives the references a scene or prefab would have had filled in by the editor, and that are
    /// still null, a blank placeholder: a child object with that component, a blank asset.
    /// </summary>
    public static class Placeholders
    {
        private const int MaxDepth = 3;

        /// <summary>Fills the null references of every game component in the tree under root.</summary>
        public static void Fill(GameObject root)
        {
            Fill(root, 0);
        }

        private static void Fill(GameObject root, int depth)
        {
            foreach (Component c in root.GetComponentsInChildren<Component>(true))
            {
                if (IsGameType(c.GetType())) FillFields(c, depth);
            }
        }

        private static bool IsGameType(Type t)
        {
            return t.Assembly != typeof(UnityEngine.Object).Assembly;
        }

        private static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && IsGameType(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) yield return f;
                }
            }
        }

        /// <summary>Gives an asset's null references to other assets blank ones, as the editor would have linked.</summary>
        public static T FillAsset<T>(T asset) where T : ScriptableObject
        {
            foreach (FieldInfo f in SerializedFields(asset.GetType()))
            {
                if (typeof(ScriptableObject).IsAssignableFrom(f.FieldType) && f.GetValue(asset) as UnityEngine.Object == null)
                {
                    f.SetValue(asset, Make(f.FieldType, f.Name, null));
                }
            }
            return asset;
        }

        private static void FillFields(Component owner, int depth)
        {
            foreach (FieldInfo f in SerializedFields(owner.GetType()))
            {
                if (!typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType)) continue;
                if (f.GetValue(owner) as UnityEngine.Object != null) continue;
                // A reference to another kind of game component its object sits under (a popup's button to its popup)
                // links to that one; one to its own kind (the next in a chain) does not.
                Component enclosing = IsGameType(f.FieldType) && !f.FieldType.IsInstanceOfType(owner) ? owner.transform.parent?.GetComponentInParent(f.FieldType) : null;
                if (enclosing != null)
                {
                    f.SetValue(owner, enclosing);
                    continue;
                }
                UnityEngine.Object blank = Make(f.FieldType, f.Name, owner.gameObject, depth);
                if (blank != null) f.SetValue(owner, blank);
            }
        }

        /// <summary>A blank object of the given type: a child of parent for components and game objects.</summary>
        public static UnityEngine.Object Make(Type type, string name, GameObject parent, int depth = 0)
        {
            if (type.IsAbstract && type != typeof(UnityEngine.Object)) return null;
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                if (depth >= MaxDepth) return null;
                GameObject child = parent.scene.IsValid() ? new GameObject(name) : Engine.NewPrefab(name);
                child.transform.SetParent(parent.transform, false);
                if (type == typeof(GameObject)) return child;
                // A Localize writes its term's text to a text component on its own object.
                if (type == typeof(Localize)) child.AddComponent<TextMeshProUGUI>();
                Component c = type == typeof(Transform) ? child.transform : child.AddComponent(type);
                if (IsGameType(type)) Fill(child, depth + 1);
                return c;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                ScriptableObject so = ScriptableObject.CreateInstance(type);
                so.name = name;
                return so;
            }
            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
            var asset = (UnityEngine.Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }
    }
}
