using System;
using System.Reflection;

namespace Extreme
{
    internal static class ReflectionExtensions
    {
        /// <summary>Returns the get accessor of the named public instance property of <paramref name="type"/>.</summary>
        public static MethodInfo GetPropertyGetter(Type type, string name)
        {
            return type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance).GetGetMethod();
        }
    }
}
