using CylaTo.Module;
using EvmeVo.Dtos;
using EvmeVo.Services;
using GeneralModuleCore.Services;
using LorsaLix.Device;
using LorsaLix.Dtos;
using Unity;
using Unity.Injection;
using Unity.Lifetime;

namespace DeviceModules.Tests;

/// <summary>
/// Loads a module registrar into its own container as the host's ApplicationCoreLoader does (development mode).
/// </summary>
internal static class ModuleHost
{
    public static UnityContainer Load(IModuleRegistrar registrar)
    {
        var moduleContext = new ModuleContextDto(new UnityContainer(), new ElectronicType(registrar.Id, null));
        registrar.Register(moduleContext.Context, true);
        moduleContext.Context.RegisterInstance(moduleContext);
        moduleContext.Context.RegisterType<IContextResolver, ContextResolver>(new ContainerControlledLifetimeManager(),
            new InjectionMethod("PostConstructor", moduleContext.Context));
        moduleContext.Context.RegisterInstance<IPollingPauseManager>(new PollingPauseManager());
        return moduleContext.Context;
    }
}

internal record Port(string Name, int Id = 0) : IDevicePort
{
    public string Vid => null;
    public string Pid => null;
}
