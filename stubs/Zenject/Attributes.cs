// Stand-in for Zenject's injection attributes, interfaces and small shared types.
using System;

namespace Zenject
{
    public enum InjectSources
    {
        Any,
        Local,
        Parent,
        AnyParent
    }

    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Field)]
    public abstract class InjectAttributeBase : Attribute
    {
        public bool Optional { get; set; }
        public object Id { get; set; }
        public InjectSources Source { get; set; }
    }

    public class InjectAttribute : InjectAttributeBase
    {
    }

    public class InjectOptionalAttribute : InjectAttributeBase
    {
        public InjectOptionalAttribute()
        {
            Optional = true;
        }
    }

    public interface IInitializable
    {
        void Initialize();
    }

    public interface ITickable
    {
        void Tick();
    }

    public interface ILateDisposable
    {
        void LateDispose();
    }

    public class ZenjectException : Exception
    {
        public ZenjectException(string message) : base(message)
        {
        }

        public ZenjectException(string message, Exception inner) : base(message, inner)
        {
        }
    }

    /// <summary>A contract type and identifier, as DiContainer.AllContracts lists them.</summary>
    public struct BindingId : IEquatable<BindingId>
    {
        public BindingId(Type type, object identifier)
        {
            Type = type;
            Identifier = identifier;
        }

        public Type Type { get; set; }
        public object Identifier { get; set; }

        public bool Equals(BindingId other)
        {
            return Type == other.Type && Equals(Identifier, other.Identifier);
        }

        public override bool Equals(object obj)
        {
            return obj is BindingId other && Equals(other);
        }

        public override int GetHashCode()
        {
            return (Type?.GetHashCode() ?? 0) * 31 + (Identifier?.GetHashCode() ?? 0);
        }

        public override string ToString()
        {
            return Identifier == null ? Type.ToString() : Type + " (id " + Identifier + ")";
        }
    }

    /// <summary>What is being injected, where to, and for whom: conditions and FromMethod read it.</summary>
    public class InjectContext
    {
        public DiContainer Container { get; set; }
        public Type MemberType { get; set; }
        public string MemberName { get; set; }
        public object Identifier { get; set; }
        public bool Optional { get; set; }
        public InjectSources SourceType { get; set; }
        public Type ObjectType { get; set; }
        public object ObjectInstance { get; set; }
        public InjectContext ParentContext { get; set; }
        public object FallBackValue { get; set; }
        internal bool HasFallBack;

        internal InjectContext For(Type type, object identifier)
        {
            return new InjectContext
            {
                Container = Container, MemberType = type, MemberName = MemberName, Identifier = identifier, Optional = Optional,
                SourceType = InjectSources.Any, ObjectType = ObjectType, ObjectInstance = ObjectInstance, ParentContext = ParentContext
            };
        }
    }

    public delegate bool BindingCondition(InjectContext c);

    internal struct TypeValuePair
    {
        public readonly Type Type;
        public readonly object Value;

        public TypeValuePair(Type type, object value)
        {
            Type = type;
            Value = value;
        }
    }
}
