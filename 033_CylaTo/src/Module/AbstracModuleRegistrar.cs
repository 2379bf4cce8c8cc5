/*
 * Registers a module's classes in a Unity container by naming convention. Register runs fixed
 * steps: concrete classes from AssemblyRegistrar with a service-like name suffix become singletons
 * under their interfaces, view models and view executors get a new instance per resolve, the
 * subclass adds its own registrations, and the development flag is stored on a singleton
 * IDevelopmentHolder. Subclasses supply the assembly to scan and can narrow the scanned classes
 * through FilterClassesFromCurrentAssembly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Unity;
using Unity.AutoRegistration;
using Unity.Lifetime;
using Unity.RegistrationByConvention;
using LorsaLix.Holders;

namespace CylaTo.Module
{
	public abstract class AbstracModuleRegistrar : IModuleRegistrar
	{
		public abstract string Id { get; }
		/// <summary>
		/// Set only by SetDevelopmentMode, so it stays null until Register has run.
		/// </summary>
		protected IDevelopmentHolder DevelopmentHolder;
		protected abstract Assembly AssemblyRegistrar { get; }

		protected abstract void RegisterModule(UnityContainer container, bool isDevelopment);

		protected void RegisterSingletons(UnityContainer container)
		{
			IList<string> acceptedSuffixes = new List<string>
			{
				"Manager",
				"Service",
				"Reducers",
				"Selector",
				"Resolver",
				"Retriever",
				"Holder",
			};

			// A type is skipped when it is abstract, an interface, from another assembly, or ends
			// with none of the suffixes; for example OrderService passes while OrderHelper is
			// skipped.
			container.ConfigureAutoRegistration()
				.Exclude(type => IsClassFromCurrentAssemblyExclude(type) ||
				                 acceptedSuffixes.All(suffix => !type.Name.EndsWith(suffix)))
				.Include(If.ImplementsITypeName, Then.Register().AsAllInterfacesOfType().UsingSingletonMode())
				.Include(If.ImplementsSingleInterface, Then.Register().AsFirstInterfaceOfType().UsingSingletonMode())
				.ApplyAutoRegistration();

			RegisterViewModels(container);
			RegisterViewExecutors(container);
		}

		protected bool IsClassFromCurrentAssemblyExclude(Type type)
		{
			return type.IsAbstract || type.IsInterface || !type.Assembly.Equals(AssemblyRegistrar);
		}

		protected bool IsClassFromCurrentOrReferencedAssemblyExclude(Type type, string[] referencedAssembliesNames)
		{
			// Because && binds tighter than ||, a concrete type is excluded only when its assembly
			// is in neither the given full names nor AssemblyRegistrar.
			return type.IsAbstract || type.IsInterface || !referencedAssembliesNames.Any(assemblyName => assemblyName.Equals(type.Assembly.FullName)) &&
			       !type.Assembly.Equals(AssemblyRegistrar);
		}

		protected virtual void SetDevelopmentMode(bool isDevelopment, UnityContainer container)
		{
			DevelopmentHolder = container.Resolve<IDevelopmentHolder>();
			DevelopmentHolder.IsDevelopment = isDevelopment;
		}

		public void Register(UnityContainer container, bool isDevelopment)
		{
			RegisterSingletons(container);
			RegisterModule(container, isDevelopment);
			// Registered after RegisterModule and just before SetDevelopmentMode, so the resolve
			// there returns this container-wide instance and the flag lands on the shared holder.
			container.RegisterType<IDevelopmentHolder, DevelopmentHolder>(new ContainerControlledLifetimeManager());
			SetDevelopmentMode(isDevelopment, container);
		}

		protected void RegisterViewExecutors(UnityContainer container)
		{
			// Each executor is mapped to its matching interface, with a new instance per resolve.
			container.RegisterTypes(
				GetClassesFromCurrentAssemblyWithSuffix("ViewExecutor"),
				WithMappings.FromMatchingInterface,
				WithName.Default,
				WithLifetime.PerResolve);
		}

		private IEnumerable<Type> GetClassesFromCurrentAssemblyWithSuffix(string suffix)
		{
			// Scans every loaded assembly but keeps only concrete types from AssemblyRegistrar,
			// then lets subclasses filter the result.
			return FilterClassesFromCurrentAssembly(AllClasses.FromLoadedAssemblies()
				.Where(type => IsClassFromTheAssemblyInclude(type) && type.Name.EndsWith(suffix)));
		}

		// This method makes possible that subclasses can filter out the unwanted classes
		protected virtual IEnumerable<Type> FilterClassesFromCurrentAssembly(IEnumerable<Type> classes)
		{
			return classes;
		}

		protected void RegisterViewModels(UnityContainer container)
		{
			// View models are registered under their own concrete type, not an interface.
			container.RegisterTypes(
				GetClassesFromCurrentAssemblyWithSuffix("ViewModel"),
				type => new[] { type },
				WithName.Default,
				WithLifetime.PerResolve);
		}

		private bool IsClassFromTheAssemblyInclude(Type type)
		{
			return !type.IsAbstract && !type.IsInterface && type.Assembly.Equals(AssemblyRegistrar);
		}

		public void RegisterServiceAsSingleton<TInterface, TImplementation>(IUnityContainer container)
			where TImplementation : TInterface
		{
			container.RegisterType<TInterface, TImplementation>(new ContainerControlledLifetimeManager());
		}
	}
}
