/*
 * Sets up the FoV setup module's types in a Unity container, with the module exported through MEF
 * as an IModuleRegistrar with id "FoVSetup". RegisterModule first enables interception and
 * registers the interceptor controller with a per-resolve lifetime. It then runs the general UI
 * registrar and passes this assembly and its loaded referenced assemblies to the inherited
 * singleton-registration helpers. Last, it adds the convert and autofocus service singletons.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reflection;
using ZalvaNex.Device;
using GeneralModuleCore.Services;
using GeneralModuleUi.Device;
using GeneralModuleUi.Module;
using GeneralModuleUi.Redux;
using GeneralAutofocusSetup.Services;
using LorsaLix.Device;
using LorsaLix.Dtos;
using CylaTo.Module;
using Unity;
using Unity.Injection;

namespace FoVSetup.Module;

[Export(typeof(IModuleRegistrar))]
[ExportMetadata("Id", "FoVSetup")]
[ExportMetadata("Version", 1)]
public class FovSetupRegistrar : AbstractModuleRegistrar
{
    public override string Id => "FoVSetup";

    protected override Assembly AssemblyRegistrar => Assembly.GetExecutingAssembly();

    protected override void RegisterModule(UnityContainer container, bool isDevelopment)
    {
        // Enable is called before CreateMembers and before the registration that uses the members
        // it builds.
        InterceptionRegistrationHelper.Enable(container);
        InjectionMember[] exampleInjection =
            InterceptionRegistrationHelper.CreateMembers<InterceptionBehavior>();
        // PerResolveLifetimeManager yields a new instance for each Resolve call. Each
        // FovSetupResolver.Resolve therefore gets its own controller, built from that call's
        // parameter overrides.
        container.RegisterType<IFovSetupInterceptorController, FovSetupInterceptorController>(
            new Unity.Lifetime.PerResolveLifetimeManager(), exampleInjection);

        new GeneralUiRegistrar().Register(container, isDevelopment);
        RegisterModuleErrorsAndProperties(container);
        RegisterServiceAsSingleton<IConvertManager, ConvertManager>(container);
        RegisterServiceAsSingleton<IAutofocusServiceManager, AutofocusServiceManager>(container);
    }

    private void RegisterModuleErrorsAndProperties(UnityContainer container)
    {
        // The assembly set comes from the full names returned by GetReferencedAssemblies, combined
        // by the inherited helper with the current assembly.
        IEnumerable<Assembly> assemblies =
            GetCurrentAndLoadedReferencedAssemblies(GetReferencedAssemblies());

        RegisterNamedSingletonsFor<IUiDeviceSystem>(container, assemblies);
        RegisterNamedSingletonsFor<IDeviceError>(container, assemblies);
        RegisterNamedSingletonsFor<IPropertyWithKey>(container, assemblies);
        RegisterNamedSingletonsFor<IWidgetReducer>(container, assemblies);
        RegisterSingletonsFor<IModuleImage>(container, assemblies);
    }

    /// <summary>
    /// Keeps only referenced assemblies whose public key token is empty, meaning they are not
    /// strong-named, and returns their full names. Framework assemblies carry a token and are
    /// dropped.
    /// </summary>
    protected string[] GetReferencedAssemblies()
    {
        return Assembly.GetExecutingAssembly().GetReferencedAssemblies().Where(assembly =>
            assembly.GetPublicKeyToken().Length == 0).Select(assemblyWithName => assemblyWithName.FullName).ToArray();
    }
}
