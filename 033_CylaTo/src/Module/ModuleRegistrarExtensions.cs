/*
 * Extension helpers on UnityContainer for registering singletons, named one-of-many singletons,
 * models with a post-construction call, and every loaded type assignable to T.
 */
using Unity;
using Unity.Lifetime;
using Unity.RegistrationByConvention;
using Unity.Injection;
using System;
using System.Linq;

namespace CylaTo.Module
{
    public static class ModuleRegistrarExtensions
    {
        /// <summary>
        /// Names each registration by its type name.
        /// </summary>
        public static void RegisterAll<T>(this UnityContainer container, Func<Type, ITypeLifetimeManager> lifetime)
        {
            RegisterAll<T>(container, WithName.TypeName, lifetime);
        }

        public static void RegisterAsSingleton<TInterface, TImplementation>(this UnityContainer container) where TImplementation : TInterface
        {
            container.RegisterType<TInterface, TImplementation>(new ContainerControlledLifetimeManager());
        }

        public static void RegisterAll<T>(this UnityContainer container, Func<Type, string> naming, Func<Type, ITypeLifetimeManager> lifetime)
        {
            // Scans assemblies already loaded in the app domain at call time; every type
            // assignable to T, T itself included, is mapped to T under the name that naming
            // returns.
            container.RegisterTypes(AllClasses.FromLoadedAssemblies().Where(type => typeof(T).IsAssignableFrom(type)), _ => new[] { typeof(T) }, naming, lifetime);
        }

        public static void RegisterModel<TModelInteface, TModelImplementation>(this UnityContainer container) where TModelImplementation : TModelInteface
        {
            // Unity calls the method named PostConstructor on the instance after constructing it.
            container.RegisterType<TModelInteface, TModelImplementation>(new ContainerControlledLifetimeManager(), [new InjectionMethod("PostConstructor")]);
        }

        public static void RegisterAsOneOfSingleton<TModelInteface, TModelImplementation>(this UnityContainer container) where TModelImplementation : TModelInteface
        {
            // Named by full type name, so several implementations of one interface coexist as
            // separate singletons.
            container.RegisterType<TModelInteface, TModelImplementation>(typeof(TModelImplementation).FullName, new ContainerControlledLifetimeManager());
        }
    }
}
