// Stand-in for the Unity.AutoRegistration package: ConfigureAutoRegistration, Exclude, Include, If, Then.Register()
// and ApplyAutoRegistration, written from the callers (module registrars). Scans the loaded assemblies by
// reflection and registers the matching classes into the Unity container.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Unity.Lifetime;

namespace Unity.AutoRegistration
{
    public static class UnityContainerAutoRegistrationExtensions
    {
        public static IAutoRegistration ConfigureAutoRegistration(this IUnityContainer container)
        {
            return new AutoRegistration(container);
        }
    }

    public interface IAutoRegistration
    {
        IAutoRegistration Exclude(Predicate<Type> filter);
        IAutoRegistration Include(Predicate<Type> filter, IFluentRegistration registration);
        IUnityContainer ApplyAutoRegistration();
    }

    public interface IFluentRegistration
    {
        IFluentRegistration AsAllInterfacesOfType();
        IFluentRegistration AsFirstInterfaceOfType();
        IFluentRegistration UsingSingletonMode();
        IFluentRegistration WithTypeName();
        void Apply(IUnityContainer container, Type type);
    }

    public static class If
    {
        public static bool ImplementsITypeName(Type type) => type.GetInterfaces().Any(i => i.Name == "I" + type.Name);

        public static bool ImplementsSingleInterface(Type type) => type.GetInterfaces().Length == 1;

        public static bool Implements<T>(Type type) => typeof(T).IsAssignableFrom(type);

        public static Predicate<Type> Implements<T>() => Implements<T>;
    }

    public static class Then
    {
        public static IFluentRegistration Register() => new FluentRegistration();
    }

    internal class AutoRegistration : IAutoRegistration
    {
        private readonly IUnityContainer _container;
        private readonly List<Predicate<Type>> _excludes = new List<Predicate<Type>>();
        private readonly List<KeyValuePair<Predicate<Type>, IFluentRegistration>> _includes =
            new List<KeyValuePair<Predicate<Type>, IFluentRegistration>>();

        public AutoRegistration(IUnityContainer container)
        {
            _container = container;
        }

        public IAutoRegistration Exclude(Predicate<Type> filter)
        {
            _excludes.Add(filter);
            return this;
        }

        public IAutoRegistration Include(Predicate<Type> filter, IFluentRegistration registration)
        {
            _includes.Add(new KeyValuePair<Predicate<Type>, IFluentRegistration>(filter, registration));
            return this;
        }

        /// <summary>Every concrete class of the loaded assemblies that no Exclude rejects gets each Include it matches.</summary>
        public IUnityContainer ApplyAutoRegistration()
        {
            var types = AppDomain.CurrentDomain.GetAssemblies().SelectMany(LoadableTypes)
                .Where(type => type.IsClass && !type.IsAbstract && !type.ContainsGenericParameters)
                .Where(type => !_excludes.Any(exclude => exclude(type)))
                .ToList();
            foreach (var type in types)
            {
                foreach (var include in _includes.Where(include => include.Key(type)))
                {
                    include.Value.Apply(_container, type);
                }
            }
            return _container;
        }

        private static IEnumerable<Type> LoadableTypes(Assembly assembly)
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

    internal class FluentRegistration : IFluentRegistration
    {
        private bool _firstInterfaceOnly;
        private bool _singleton;
        private bool _typeName;

        public IFluentRegistration AsAllInterfacesOfType()
        {
            _firstInterfaceOnly = false;
            return this;
        }

        public IFluentRegistration AsFirstInterfaceOfType()
        {
            _firstInterfaceOnly = true;
            return this;
        }

        public IFluentRegistration UsingSingletonMode()
        {
            _singleton = true;
            return this;
        }

        public IFluentRegistration WithTypeName()
        {
            _typeName = true;
            return this;
        }

        /// <summary>Maps the type from all its interfaces (or the first one), named by its type name if asked, each a singleton if asked.</summary>
        public void Apply(IUnityContainer container, Type type)
        {
            var interfaces = type.GetInterfaces();
            foreach (var from in _firstInterfaceOnly ? interfaces.Take(1) : interfaces)
            {
                container.RegisterType(from, type, _typeName ? type.Name : null,
                    _singleton ? new ContainerControlledLifetimeManager() : new TransientLifetimeManager());
            }
        }
    }
}
