using System.Reflection;
using CylaTo.Module;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using GeneralModuleUi.Mvvm.Module.ViewModel;
using GeneralModuleUi.Redux;
using BelnoVia.Redux.State;
using BelnoVia.Services;
using BelnoVia.Systems.UiDeviceSystems;
using Unity;
using Unity.Injection;
using Unity.Lifetime;
using Unity.RegistrationByConvention;

namespace BelnoVia.General
{
    /// <summary>
    /// The host's registrar: the conventions register its managers, services, selectors and holders;
    /// here the electronic handlers (no convention suffix covers them) are added, the reducers, update
    /// utilities and platform systems by name (the store's reducer and the resolvers take all of them),
    /// and the view models and executors get their PostConstructor.
    /// </summary>
    public class PlatformRegistrar : AbstractModuleRegistrar
    {
        protected override Assembly AssemblyRegistrar => Assembly.GetExecutingAssembly();

        public override string Id => "Platform";

        protected override void RegisterModule(UnityContainer container, bool isDevelopment)
        {
            RegisterServiceAsSingleton<IElectronicDisconnectHandler, ElectronicDisconnectHandler>(container);
            RegisterServiceAsSingleton<IElectronicPortChangeHandler, ElectronicPortChangeHandler>(container);
            container.RegisterAll<IReducer<ReduxState>>(_ => new ContainerControlledLifetimeManager());
            container.RegisterAll<IUpdateUtility>(_ => new ContainerControlledLifetimeManager());
            container.RegisterAll<IUiPlatformSystem>(_ => new ContainerControlledLifetimeManager());

            RegisterModels(container);
        }

        /// <summary>
        /// A view model is made per resolve; a screen's executor is shared, except a widget wrapper's,
        /// which is made per widget with its id. Widgets' own view models and executors are set up when
        /// the widget is placed, so they keep the plain per-resolve registration.
        /// </summary>
        private void RegisterModels(UnityContainer container)
        {
            var models = GetLoadableConcreteTypes(AssemblyRegistrar)
                .Where(type => type.Name.EndsWith("ViewModel") || type.Name.EndsWith("ViewExecutor"))
                .Where(type => !typeof(IWidgetViewModel).IsAssignableFrom(type) && !typeof(IWidgetViewExecutor).IsAssignableFrom(type));

            foreach (var type in models)
            {
                var fromTypes = type.Name.EndsWith("ViewModel") ? new[] { type } : WithMappings.FromMatchingInterface(type);
                foreach (var fromType in fromTypes)
                {
                    ITypeLifetimeManager lifetime = fromType == type || type.Name.StartsWith("WidgetWrapper")
                        ? new PerResolveLifetimeManager()
                        : new ContainerControlledLifetimeManager();
                    container.RegisterType(fromType, type, lifetime, new InjectionMethod("PostConstructor"));
                }
            }
        }
    }
}
