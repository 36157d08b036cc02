// Stand-in for Sirenix.Utilities.TypeExtensions (Odin): the type test src uses.
using System;

namespace Sirenix.Utilities
{
    public static class TypeExtensions
    {
        public static bool ImplementsOrInherits(this Type type, Type to)
        {
            return to.IsAssignableFrom(type);
        }
    }
}
