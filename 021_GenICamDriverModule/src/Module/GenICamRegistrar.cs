/*
 * Sets up this module in a Unity container once MEF finds it under the export id "GenICamCamera".
 * RegisterModule enables interception and registers the interceptor controller with the
 * interception members. It then runs the general UI registrar. Finally it registers singletons
 * found in this assembly and in its loaded referenced assemblies: UI device systems, device
 * errors, keyed properties, widget reducers and module images.
 */
using GeneralModuleUi.Device;
using GeneralModuleUi.Redux;
using GeneralModuleUi.Module;
using GenICamDriverModule.Holders;
using GenICamModuleSdk.Utils;
using LorsaLix.Device;
using LorsaLix.Dtos;
using CylaTo.Module;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reflection;
using GenICamDriverModule.Device;
using CylaTo;
using Unity;
using Unity.Lifetime;

namespace GenICamDriverModule.Module;

[Export(typeof(IModuleRegistrar))]  
[ExportMetadata("Id", "GenICamCamera")]
[ExportMetadata("Version", 1)]
public class GenICamRegistrar : AbstractModuleRegistrar
{
    protected override Assembly AssemblyRegistrar => Assembly.GetExecutingAssembly();

    public override string Id => "GenICamCamera";

    protected override void RegisterModule(UnityContainer container, bool isDevelopment)
    {
        InterceptionRegistrationHelper.Enable(container);

        var belnoViaInterceptionBehaviors = InterceptionRegistrationHelper.CreateMembers<InterceptionBehavior>();
        // PerResolveLifetimeManager shares one instance within a single resolve graph, so each
        // top-level Resolve, as made by the controller resolver, creates a new controller.
        container.RegisterType<IGenICamInterceptorController, GenICamInterceptorController>(
            new PerResolveLifetimeManager(), belnoViaInterceptionBehaviors);

        var generalUiRegistrar = new GeneralUiRegistrar();
        generalUiRegistrar.Register(container, isDevelopment);

        RegisterModuleErrorsAndProperties(container);
    }

    protected void RegisterModuleErrorsAndProperties(UnityContainer container)
    {
        // Every type scan below reuses this one list of assembly names.
        var namedSingletonsFor = GetCurrentAndLoadedReferencedAssemblies(GetReferencedAssemblies());
        RegisterNamedSingletonsFor<IUiDeviceSystem>(container, namedSingletonsFor);
        RegisterNamedSingletonsFor<IDeviceError>(container, namedSingletonsFor);
        RegisterNamedSingletonsFor<IPropertyWithKey>(container, namedSingletonsFor);
        RegisterNamedSingletonsFor<IWidgetReducer>(container, namedSingletonsFor);
        // Module images are registered without names, unlike the four types above.
        RegisterSingletonsFor<IModuleImage>(container, namedSingletonsFor);
    }

    protected string[] GetReferencedAssemblies()
    {
        // Only referenced assemblies with an empty public key token are kept. These are assemblies
        // that are not strong-named, so signed framework and library assemblies are skipped. Their
        // full names are returned.
        return Assembly.GetExecutingAssembly().GetReferencedAssemblies()
            .Where(assembly => assembly.GetPublicKeyToken().Length == 0)
            .Select(assemblyWithName => assemblyWithName.FullName).ToArray();
    }

    protected override void SetDevelopmentMode(bool isDevelopment, UnityContainer container)
    {
        base.SetDevelopmentMode(isDevelopment, container);
        // This runs after the base call, so the SDK constant copies whatever value
        // DevelopmentHolder holds once the base handling has finished.
        GenICamSdkConstants.IsDevelopment = DevelopmentHolder.IsDevelopment;
    }
}
