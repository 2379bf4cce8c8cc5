// Stand-in for the Unity.RegistrationByConvention package: AllClasses, WithMappings, WithName, WithLifetime and
// RegisterTypes, written from the callers (CylaTo module registrars). Registers by reflection into the Unity container.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Unity.Lifetime;

namespace Unity.RegistrationByConvention
{
    public static class AllClasses
    {
        /// <summary>Concrete, non-generic classes of every assembly loaded in the AppDomain.</summary>
        public static IEnumerable<Type> FromLoadedAssemblies()
        {
            return AppDomain.CurrentDomain.GetAssemblies().SelectMany(LoadableTypes)
                .Where(type => type.IsClass && !type.IsAbstract && !type.ContainsGenericParameters);
        }

        internal static IEnumerable<Type> LoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException exception)
            {
                return exception.Types.Where(type => type != null);
            }
            catch (Exception)
            {
                return Type.EmptyTypes;
            }
        }
    }

    public static class WithMappings
    {
        /// <summary>The interfaces named "I" + the class name.</summary>
        public static IEnumerable<Type> FromMatchingInterface(Type implementationType)
        {
            return implementationType.GetInterfaces().Where(type => type.Name == "I" + implementationType.Name);
        }
    }

    public static class WithName
    {
        public static string Default(Type type) => null;

        public static string TypeName(Type type) => type.Name;
    }

    public static class WithLifetime
    {
        public static ITypeLifetimeManager PerResolve(Type type) => new PerResolveLifetimeManager();
    }

    public static class UnityContainerRegistrationByConventionExtensions
    {
        /// <summary>
        /// Maps every type from each of its getFromTypes(type) under getName(type), with a fresh
        /// getLifetimeManager(type) per mapping. Two types of one call that map the same type under the
        /// same name replace each other only with overwriteExistingMappings, else it throws.
        /// </summary>
        public static IUnityContainer RegisterTypes(this IUnityContainer container, IEnumerable<Type> types,
            Func<Type, IEnumerable<Type>> getFromTypes, Func<Type, string> getName,
            Func<Type, ITypeLifetimeManager> getLifetimeManager, bool overwriteExistingMappings = false)
        {
            var mapped = new HashSet<(Type, string)>();
            foreach (var type in types.ToList())
            {
                foreach (var from in getFromTypes(type) ?? Type.EmptyTypes)
                {
                    if (!mapped.Add((from, getName(type))) && !overwriteExistingMappings)
                    {
                        throw new InvalidOperationException($"{from} is already mapped under the name '{getName(type)}'.");
                    }
                    container.RegisterType(from, type, getName(type), getLifetimeManager(type));
                }
            }
            return container;
        }
    }
}
