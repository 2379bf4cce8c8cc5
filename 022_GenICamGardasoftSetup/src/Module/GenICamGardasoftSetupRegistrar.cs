/*
 * Registers this module's services in a Unity container after MEF exports the class as a module
 * registrar. RegisterModule first enables interception and registers the interceptable controller.
 * It then runs the general UI registrar. Next it scans this assembly and its unsigned references
 * for device systems, errors, properties, widget reducers and module images. Finally it adds the
 * autofocus and file handler managers as singletons.
 */
using System.ComponentModel.Composition;
using System.Linq;
using System.Reflection;
using GeneralAutofocusSetup.Services;
using GeneralModuleUi.Device;
using GeneralModuleUi.Module;
using GeneralModuleUi.Services;
using LorsaLix.Dtos;
using CylaTo.Module;
using Unity;
using Unity.Lifetime;

namespace GenICamGardasoftSetup.Module
{
    /// <summary>
    /// The Id metadata value matches the Id property.
    /// </summary>
    [Export(typeof(IModuleRegistrar))]
    [ExportMetadata("Id", "GenICamGardasoftSetup")]
    [ExportMetadata("Version", 1)]
    public class GenICamGardasoftSetupRegistrar : AbstractModuleRegistrar
    {
        public override string Id => "GenICamGardasoftSetup";
        protected override Assembly AssemblyRegistrar => Assembly.GetExecutingAssembly();

        protected override void RegisterModule(UnityContainer container, bool isDevelopment)
        {
            // Must run before the controller registration below, because those injection members
            // need interception enabled in this container.
            InterceptionRegistrationHelper.Enable(container);

            var controllerMembers = InterceptionRegistrationHelper.CreateMembers<InterceptionBehavior>();
            // PerResolveLifetimeManager creates a new controller for each top-level resolve and
            // shares it only within that resolve graph.
            container.RegisterType<IGenICamGardasoftInterceptorController, GenICamGardasoftInterceptorController>(
                new PerResolveLifetimeManager(), controllerMembers);

            AbstractModuleRegistrar uiRegistrar = new GeneralUiRegistrar();
            uiRegistrar.Register(container, isDevelopment);
            RegisterModuleErrorsAndProperties(container);

            RegisterServiceAsSingleton<IAutofocusServiceManager, AutofocusServiceManager>(container);

            RegisterServiceAsSingleton<IFileHandlerManager, FileHandlerManager>(container);
        }

        protected void RegisterModuleErrorsAndProperties(UnityContainer container)
        {
            var referencedAssemblies = GetReferencedAssemblies();

            var assemblies = GetCurrentAndLoadedReferencedAssemblies(referencedAssemblies);

            RegisterNamedSingletonsFor<IUiDeviceSystem>(container, assemblies);
            RegisterNamedSingletonsFor<IDeviceError>(container, assemblies);
            RegisterNamedSingletonsFor<IPropertyWithKey>(container, assemblies);
            RegisterNamedSingletonsFor<GeneralModuleUi.Redux.IWidgetReducer>(container, assemblies);
            RegisterSingletonsFor<IModuleImage>(container, assemblies);
        }

        protected string[] GetReferencedAssemblies()
        {
            // Keeps only referenced assemblies whose public key token is empty, which excludes
            // strong-named ones, and returns their full names.
            return Assembly.GetExecutingAssembly().GetReferencedAssemblies()
                .Where(assembly => assembly.GetPublicKeyToken().Length == 0)
                .Select(assemblyWithName => assemblyWithName.FullName)
                .ToArray();
        }

    }
}
