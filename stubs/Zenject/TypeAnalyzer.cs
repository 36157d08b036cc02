// Stand-in for Zenject's reflection over injectable types: the constructor, [Inject] fields, properties and methods.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Zenject
{
    internal sealed class InjectMember
    {
        public Type Type;
        public string Name;
        public object Id;
        public bool Optional;
        public InjectSources Source;
        public bool HasDefault;
        public object Default;
        public Action<object, object> Set;
    }

    internal sealed class InjectTypeInfo
    {
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<Type, InjectTypeInfo> Cache = new Dictionary<Type, InjectTypeInfo>();

        public ConstructorInfo Constructor;
        public InjectMember[] ConstructorArgs = new InjectMember[0];
        public readonly List<InjectMember> Members = new List<InjectMember>();
        public readonly List<(MethodInfo Method, InjectMember[] Args)> Methods = new List<(MethodInfo, InjectMember[])>();

        public static InjectTypeInfo Of(Type type)
        {
            lock (Cache)
            {
                if (Cache.TryGetValue(type, out InjectTypeInfo cached)) return cached;
                var info = new InjectTypeInfo();
                if (!typeof(UnityEngine.Object).IsAssignableFrom(type))
                {
                    info.Constructor = ChooseConstructor(type);
                    if (info.Constructor != null) info.ConstructorArgs = info.Constructor.GetParameters().Select(Parameter).ToArray();
                }
                var chain = new List<Type>();
                var methods = new HashSet<MethodInfo>();
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType) chain.Insert(0, t);
                foreach (Type t in chain)
                {
                    foreach (FieldInfo f in t.GetFields(Declared))
                    {
                        var attr = f.GetCustomAttribute<InjectAttributeBase>(true);
                        if (attr != null) info.Members.Add(Member(attr, f.FieldType, f.Name, f.SetValue));
                    }
                    foreach (PropertyInfo p in t.GetProperties(Declared))
                    {
                        var attr = p.GetCustomAttribute<InjectAttributeBase>(true);
                        if (attr == null) continue;
                        PropertyInfo prop = p;
                        FieldInfo backing = t.GetField("<" + p.Name + ">k__BackingField", Declared);
                        Action<object, object> set = p.CanWrite ? (o, v) => prop.SetValue(o, v) : backing != null ? backing.SetValue : null;
                        if (set != null) info.Members.Add(Member(attr, p.PropertyType, p.Name, set));
                    }
                    foreach (MethodInfo m in t.GetMethods(Declared))
                    {
                        // An override is called through its base method once, not twice.
                        if (m.IsDefined(typeof(InjectAttribute), true) && !m.IsAbstract && methods.Add(m.GetBaseDefinition()))
                        {
                            info.Methods.Add((m, m.GetParameters().Select(Parameter).ToArray()));
                        }
                    }
                }
                return Cache[type] = info;
            }
        }

        /// <summary>The [Inject] constructor, else the only public one, else the one with the fewest parameters.</summary>
        private static ConstructorInfo ChooseConstructor(Type type)
        {
            ConstructorInfo[] all = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            ConstructorInfo marked = all.FirstOrDefault(c => c.IsDefined(typeof(InjectAttribute), true));
            if (marked != null) return marked;
            ConstructorInfo[] publics = all.Where(c => c.IsPublic).ToArray();
            return (publics.Length > 0 ? publics : all).OrderBy(c => c.GetParameters().Length).FirstOrDefault();
        }

        private static InjectMember Member(InjectAttributeBase attr, Type type, string name, Action<object, object> set)
        {
            return new InjectMember { Type = type, Name = name, Id = attr.Id, Optional = attr.Optional, Source = attr.Source, Set = set };
        }

        private static InjectMember Parameter(ParameterInfo p)
        {
            var attr = p.GetCustomAttribute<InjectAttributeBase>(true);
            return new InjectMember
            {
                Type = p.ParameterType,
                Name = p.Name,
                Id = attr?.Id,
                Optional = (attr?.Optional ?? false) || p.HasDefaultValue,
                Source = attr?.Source ?? InjectSources.Any,
                HasDefault = p.HasDefaultValue,
                Default = p.HasDefaultValue ? p.DefaultValue : null
            };
        }
    }
}
