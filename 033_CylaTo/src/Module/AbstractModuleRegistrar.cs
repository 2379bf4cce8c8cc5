/*
 * Registers a module's classes in a Unity container by naming convention, using reflection over
 * the module's own assembly and, for some helpers, other already-loaded assemblies. Register first
 * maps suffix-named singletons, view models and view executors, then runs the subclass's
 * RegisterModule, then maps IDevelopmentHolder as a singleton and resolves it to store the
 * development flag. The generic helpers register every concrete implementation of an interface,
 * either as named or default mappings. Type scanning skips null assemblies and abstract or
 * interface types, and keeps the loadable types when an assembly only partly loads.
 */
using System.Collections.Generic;
using System.Linq;
using Unity;
using System;
using Unity.Lifetime;
using System.Reflection;
using Unity.RegistrationByConvention;
using LorsaLix.Holders;

namespace CylaTo.Module
{
    public abstract class AbstractModuleRegistrar : IModuleRegistrar
    {
        /// <summary>
        /// Null until SetDevelopmentMode runs as the last step of Register.
        /// </summary>
        protected IDevelopmentHolder DevelopmentHolder;


        public abstract string Id { get; }

        /// <summary>
        /// The assembly whose types are scanned; it is also the preferred source when named
        /// registrations share a class name.
        /// </summary>
        protected abstract Assembly AssemblyRegistrar { get; }

        protected abstract void RegisterModule(UnityContainer container, bool isDevelopment);

        /// <summary>
        /// A class is a singleton candidate when its simple name ends with one of the suffixes.
        /// Interfaces named "I" plus the class name take priority; otherwise the class is mapped
        /// only if it implements exactly one interface. For example, OrderService implementing
        /// IOrderService and IDisposable maps only to IOrderService, and a class with two unrelated
        /// interfaces is not registered at all.
        /// </summary>
        protected void RegisterSingletons(UnityContainer container)
        {
            var acceptedSuffixes = new List<string>
            {
                "Manager", "Service", "Reducers", "Selector", "Resolver", "Retriever", "Holder"
            };

            var singletons = GetLoadableConcreteTypes(AssemblyRegistrar)
                .Where(type => acceptedSuffixes.Any(suffix => type.Name.EndsWith(suffix)));

            foreach (var type in singletons)
            {
                var interfaces = type.GetInterfaces();
                // Compares simple names only, so the interface's namespace is not checked.
                var modelInterfaces = interfaces.Where(@interface => @interface.Name == "I" + type.Name)
                    .ToArray();

                if (modelInterfaces.Any())
                {
                    foreach (var modelInterface in modelInterfaces)
                    {
                        container.RegisterType(modelInterface, type, new ContainerControlledLifetimeManager());
                    }
                }
                else if (interfaces.Length == 1)
                {
                    container.RegisterType(interfaces[0], type, new ContainerControlledLifetimeManager());
                }
            }

            RegisterViewModels(container);
            RegisterViewExecutors(container);
        }

        /// <summary>
        /// Returns true when the type should be excluded: abstract, an interface, or declared
        /// outside AssemblyRegistrar.
        /// </summary>
        protected bool IsClassFromCurrentAssemblyExclude(Type type)
        {
            return type.IsAbstract || type.IsInterface || !type.Assembly.Equals(AssemblyRegistrar);
        }

        /// <summary>
        /// Excludes abstract and interface types, and any type whose assembly full name is neither
        /// in the list nor that of AssemblyRegistrar.
        /// </summary>
        protected bool IsClassFromCurrentOrReferencedAssemblyExclude(Type type, string[] referencedAssembliesNames)
        {
            return type.IsAbstract || type.IsInterface || (
                !referencedAssembliesNames.Any(assemblyName =>
                    assemblyName.Equals(type.Assembly.FullName)
                )
                &&
                !type.Assembly.Equals(AssemblyRegistrar)
            );
        }

        /// <summary>
        /// Lazy iterator: AssemblyRegistrar comes first, then loaded assemblies whose full name is
        /// listed, without repeating AssemblyRegistrar. A null list counts as empty, and a listed
        /// name that is not loaded when enumeration runs is skipped.
        /// </summary>
        protected IEnumerable<Assembly> GetCurrentAndLoadedReferencedAssemblies(IEnumerable<string> referencedAssembliesNames)
        {
            var names = new HashSet<string>(referencedAssembliesNames ?? Enumerable.Empty<string>());

            yield return AssemblyRegistrar;

            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().Where(assembly =>
                assembly != null &&
                assembly.FullName != null &&
                names.Contains(assembly.FullName) &&
                !assembly.Equals(AssemblyRegistrar)
            ))
            {
                yield return assembly;
            }
        }

        protected virtual void SetDevelopmentMode(bool isDevelopment, UnityContainer container)
        {
            DevelopmentHolder = container.Resolve<IDevelopmentHolder>();
            DevelopmentHolder.IsDevelopment = isDevelopment;
        }

        public void Register(UnityContainer container, bool isDevelopment)
        {
            // Convention mappings come before RegisterModule, so the subclass can register further
            // types after them.
            RegisterSingletons(container);
            RegisterModule(container, isDevelopment);

            container.RegisterType<IDevelopmentHolder, DevelopmentHolder>(
                new ContainerControlledLifetimeManager()
            );

            // The container-controlled lifetime makes this resolved holder the container's single
            // instance, so the flag set here is seen by later resolutions of IDevelopmentHolder.
            SetDevelopmentMode(isDevelopment, container);
        }

        protected void RegisterViewExecutors(UnityContainer container)
        {
            // FromMatchingInterface maps each class to the interface named after it, and
            // PerResolve shares one instance within a single resolve call.
            container.RegisterTypes(
                GetClassesFromCurrentAssemblyWithSuffix("ViewExecutor"),
                WithMappings.FromMatchingInterface,
                WithName.Default,
                WithLifetime.PerResolve
            );
        }

        private IEnumerable<Type> GetClassesFromCurrentAssemblyWithSuffix(string suffix)
        {
            return FilterClassesFromCurrentAssembly(
                GetLoadableConcreteTypes(AssemblyRegistrar).Where(type => type.Name.EndsWith(suffix))
            );
        }

        /// <summary>
        /// Override point for narrowing the suffix-matched classes; the default keeps them all.
        /// </summary>
        protected virtual IEnumerable<Type> FilterClassesFromCurrentAssembly(IEnumerable<Type> classes)
        {
            return classes;
        }

        protected void RegisterViewModels(UnityContainer container)
        {
            // View models are mapped only to their own type, so they are resolved by concrete
            // class.
            container.RegisterTypes(
                GetClassesFromCurrentAssemblyWithSuffix("ViewModel"),
                type => new[] { type },
                WithName.Default,
                WithLifetime.PerResolve
            );
        }

        public void RegisterServiceAsSingleton<TInterface, TImplementation>(IUnityContainer container) where TImplementation : TInterface
        {
            container.RegisterType<TInterface, TImplementation>(new ContainerControlledLifetimeManager());
        }

        /// <summary>
        /// Each implementation is registered under its simple type name as a singleton.
        /// </summary>
        protected void RegisterNamedSingletonsFor<TInterface>(UnityContainer container, IEnumerable<Assembly> assemblies)
        {
            container.RegisterTypes(
                GetDistinctNamedRegistrationTypes<TInterface>(assemblies),
                type => new[] { typeof(TInterface) },
                WithName.TypeName,
                type => new ContainerControlledLifetimeManager()
            );
        }

        protected void RegisterSingletonsFor<TInterface>(UnityContainer container, IEnumerable<Assembly> assemblies)
        {
            // All matching types share the default name, so overwriting lets later types replace
            // earlier mappings for TInterface.
            container.RegisterTypes(
                GetLoadableConcreteTypes(assemblies).Where(type => typeof(TInterface).IsAssignableFrom(type)),
                type => new[] { typeof(TInterface) },
                WithName.Default,
                type => new ContainerControlledLifetimeManager(),
                overwriteExistingMappings: true
            );
        }

        protected void RegisterNamedTransientsFor<TInterface>(UnityContainer container, IEnumerable<Assembly> assemblies)
        {
            container.RegisterTypes(
                GetDistinctNamedRegistrationTypes<TInterface>(assemblies),
                type => new[] { typeof(TInterface) },
                WithName.TypeName,
                type => new TransientLifetimeManager()
            );
        }

        /// <summary>
        /// Grouping by simple name keeps named registrations from clashing. Within a group,
        /// descending order on the boolean puts AssemblyRegistrar's type first, then ordinal
        /// FullName breaks ties; for example A.Export and B.Export from other assemblies yield
        /// A.Export.
        /// </summary>
        private IEnumerable<Type> GetDistinctNamedRegistrationTypes<TInterface>(IEnumerable<Assembly> assemblies)
        {
            return GetLoadableConcreteTypes(assemblies)
                .Where(type => typeof(TInterface).IsAssignableFrom(type))
                .GroupBy(type => type.Name)
                .Select(group => group
                    .OrderByDescending(type => type.Assembly.Equals(AssemblyRegistrar))
                    .ThenBy(type => type.FullName, StringComparer.Ordinal)
                    .First()
                );
        }

        protected IEnumerable<Type> GetLoadableConcreteTypes(params Assembly[] assemblies)
        {
            return GetLoadableConcreteTypes((IEnumerable<Assembly>)assemblies);
        }

        protected IEnumerable<Type> GetLoadableConcreteTypes(IEnumerable<Assembly> assemblies)
        {
            // Distinct prevents an assembly passed twice from having its types registered twice.
            return assemblies
                .Where(assembly => assembly != null)
                .Distinct()
                .SelectMany(GetLoadableTypes)
                .Where(type => type != null && !type.IsAbstract && !type.IsInterface);
        }

        private static IEnumerable<Type> GetLoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException exception)
            {
                // Types holds null in place of each type that failed to load.
                return exception.Types.Where(type => type != null);
            }
        }
    }
}
