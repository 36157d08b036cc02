// Stand-in for the Odin Inspector (Sirenix): attributes that only arrange fields in the editor, and LINQ helpers.
using System;
using System.Collections.Generic;

namespace Sirenix.OdinInspector
{
    /// <summary>
    /// Each attribute constructor below has an empty body, so the names, groups and values passed
    /// to it are dropped and no attribute exposes them, unlike Odin, whose attributes keep them in
    /// public fields for its editor to read.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class TabGroupAttribute : Attribute
    {
        public TabGroupAttribute(string tab, bool useFixedHeight = false, int order = 0)
        {
        }

        public TabGroupAttribute(string group, string tab, bool useFixedHeight = false, int order = 0)
        {
        }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class BoxGroupAttribute : Attribute
    {
        public BoxGroupAttribute(string group = "_DefaultBoxGroup", bool showLabel = true, bool centerLabel = false, int order = 0)
        {
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class LabelTextAttribute : Attribute
    {
        public LabelTextAttribute(string text)
        {
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class ShowIfAttribute : Attribute
    {
        public ShowIfAttribute(string memberName, bool animate = true)
        {
        }

        public ShowIfAttribute(string memberName, object optionalValue, bool animate = true)
        {
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class HideIfAttribute : Attribute
    {
        public HideIfAttribute(string memberName, bool animate = true)
        {
        }

        public HideIfAttribute(string memberName, object optionalValue, bool animate = true)
        {
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class EnableIfAttribute : Attribute
    {
        public EnableIfAttribute(string memberName)
        {
        }

        public EnableIfAttribute(string memberName, object optionalValue)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ButtonAttribute : Attribute
    {
        public ButtonAttribute()
        {
        }

        public ButtonAttribute(string name)
        {
        }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class OnValueChangedAttribute : Attribute
    {
        public OnValueChangedAttribute(string methodName, bool includeChildren = false)
        {
        }
    }
}

namespace Sirenix.Serialization
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class OdinSerializeAttribute : Attribute
    {
    }
}

namespace Sirenix.Utilities
{
    public static class LinqExtensions
    {
        public static IEnumerable<T> ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (T item in source) action(item);
            return source;
        }

        public static IEnumerable<T> ForEach<T>(this IEnumerable<T> source, Action<T, int> action)
        {
            int i = 0;
            foreach (T item in source) action(item, i++);
            return source;
        }
    }
}
