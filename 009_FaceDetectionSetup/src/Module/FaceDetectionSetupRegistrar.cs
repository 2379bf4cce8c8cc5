/*
 * Registers the FaceDetectionSetup module with a Unity container and is discovered through its MEF
 * export. RegisterModule first enables interception and registers the intercepted setup
 * controller. It then runs the shared UI registrar and scans this assembly and its unsigned
 * references for named device, error, property and reducer types. Finally it adds four service
 * managers as singletons.
 */
using Unity;
using System.ComponentModel.Composition;
using CylaTo.Module;
using System.Reflection;
using Unity.Lifetime;
using System.Linq;
using LorsaLix.Device;
using GeneralModuleCore.Services;
using GeneralAutofocusSetup.Services;
using GeneralModuleUi.Device;
using GeneralModuleUi.Redux;
using LorsaLix.Dtos;
using GeneralModuleUi.Services;
using GeneralModuleUi.Module;

namespace FaceDetectionSetup.Module
{
    /// <summary>
    /// The exported Id metadata and the Id property hold the same string. Keep them equal if either
    /// one changes.
    /// </summary>
    [Export(typeof(IModuleRegistrar)), ExportMetadata("Id", "FaceDetectionSetup"), ExportMetadata("Version", 1)]
    public class FaceDetectionSetupRegistrar : AbstractModuleRegistrar
    {
        public override string Id => "FaceDetectionSetup";

        protected override Assembly AssemblyRegistrar => Assembly.GetExecutingAssembly();

        protected override void RegisterModule(UnityContainer container, bool isDevelopment)
        {
            // Interception has to be enabled on the container before the registration below passes
            // interception members.
            InterceptionRegistrationHelper.Enable(container);
            var faceDetectionSetupMembers = InterceptionRegistrationHelper.CreateMembers<InterceptionBehavior>();
            // PerResolveLifetimeManager shares one instance within a single Resolve call graph.
            // Each call the resolver makes therefore gets a new controller.
            container.RegisterType<IFaceDetectionSetupInterceptorController, FaceDetectionSetupInterceptorController>(new PerResolveLifetimeManager(), faceDetectionSetupMembers);
            // The general UI registrar runs before the assembly scan so that its registrations are
            // already in the container.
            new GeneralModuleUi.Module.GeneralUiRegistrar().Register(container, isDevelopment);
            RegisterModuleErrorsAndProperties(container);

            RegisterServiceAsSingleton<IConvertManager, ConvertManager>(container);
            RegisterServiceAsSingleton<IAutofocusBasicCamServiceManager, AutofocusBasicCamServiceManager>(container);
            RegisterServiceAsSingleton<IAutofocusServiceManager, AutofocusServiceManager>(container);
            RegisterServiceAsSingleton<IFileHandlerManager, FileHandlerManager>(container);
        }

        private void RegisterModuleErrorsAndProperties(UnityContainer container)
        {
            var assemblies = GetCurrentAndLoadedReferencedAssemblies(GetReferencedAssemblies());
            RegisterNamedSingletonsFor<IUiDeviceSystem>(container, assemblies);
            RegisterNamedSingletonsFor<IDeviceError>(container, assemblies);
            RegisterNamedSingletonsFor<IPropertyWithKey>(container, assemblies);
            RegisterNamedSingletonsFor<IWidgetReducer>(container, assemblies);
            // IModuleImage is registered as plain singletons, while the four interfaces above are
            // registered as named singletons.
            RegisterSingletonsFor<IModuleImage>(container, assemblies);
        }

        protected string[] GetReferencedAssemblies()
        {
            // An empty public key token means the reference is not strong-named, so signed
            // framework and library assemblies are skipped. For example, System.Core is dropped,
            // while an unsigned module SDK assembly is kept by its full name.
            return Assembly.GetExecutingAssembly().GetReferencedAssemblies().Where(assembly => assembly.GetPublicKeyToken().Length == 0).Select(assemblyWithName => assemblyWithName.FullName).ToArray();
        }
    }
}
