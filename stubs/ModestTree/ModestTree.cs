// Stand-in for ModestTree, the helper library shipped with Zenject: Assert and the string and LINQ extensions src uses.
using System.Collections.Generic;
using System.Linq;
using Zenject;

namespace ModestTree
{
    public static class Assert
    {
        public static void That(bool condition, string message, params object[] args)
        {
            if (!condition) throw new ZenjectException("Assert hit! " + message.Fmt(args));
        }

        public static void IsEqual(object left, object right, string message)
        {
            if (!Equals(left, right)) throw new ZenjectException("Assert Hit! " + message + "\nExpected '" + right + "' but found '" + left + "'");
        }
    }

    public static class MiscExtensions
    {
        public static string Fmt(this string s, params object[] args)
        {
            return args == null || args.Length == 0 ? s : string.Format(s, args);
        }
    }

    public static class LinqExtensions
    {
        public static bool HasAtMost<T>(this IEnumerable<T> enumerable, int amount)
        {
            return enumerable.Take(amount + 1).Count() <= amount;
        }
    }
}
