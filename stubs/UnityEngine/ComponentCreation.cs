// Stand-in for how the Unity player creates a component: a script whose only constructors take arguments gets none called.
using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public sealed partial class GameObject
    {
        /// <summary>
        /// A new component of that type. A type without a parameterless constructor is made without
        /// running its own constructor (Unity never passes arguments); the engine's base classes still set up.
        /// </summary>
        private static Component NewComponent(Type type)
        {
            const BindingFlags any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            if (type.GetConstructor(any, null, Type.EmptyTypes, null) != null) return (Component)Activator.CreateInstance(type, true);
            object component = RuntimeHelpers.GetUninitializedObject(type);
            Type baseType = type.BaseType;
            while (baseType.GetConstructor(any, null, Type.EmptyTypes, null) == null) baseType = baseType.BaseType;
            baseType.GetConstructor(any, null, Type.EmptyTypes, null).Invoke(component, null);
            return (Component)component;
        }
    }
}
