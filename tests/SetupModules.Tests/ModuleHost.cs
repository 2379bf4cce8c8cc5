using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CylaTo.Module;
using GeneralModuleCore.Services;
using Unity;
using Unity.Resolution;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace SetupModules.Tests;

/// <summary>
/// Registers a module into its own container as the host does, with the two services the host
/// adds to every module container.
/// </summary>
public static class ModuleHost
{
    public static UnityContainer Load(IModuleRegistrar registrar)
    {
        var container = new UnityContainer();
        container.RegisterInstance<IContextResolver>(new ContainerContextResolver(container));
        container.RegisterInstance<IPollingPauseManager>(new PollingPauseManager());
        registrar.Register(container, false);
        return container;
    }

    private class ContainerContextResolver(IUnityContainer container) : IContextResolver
    {
        public T Resolve<T>(params ResolverOverride[] parameters) => container.Resolve<T>(parameters);
        public T Resolve<T>() => container.Resolve<T>();
        public IList<T> ResolveAll<T>() => container.ResolveAll<T>().ToList();
        public T Resolve<T>(string id) => container.Resolve<T>(id);
    }
}

/// <summary>
/// A device controller of any interface: records every call and answers with defaults, or with
/// what Answer gives for a member.
/// </summary>
public class DeviceFake : DispatchProxy
{
    public List<(string Name, object[] Args)> Calls { get; } = new();
    public Func<string, object> Answer { get; set; } = _ => null;

    public static (T Device, DeviceFake Fake) Of<T>() where T : class
    {
        var device = Create<T, DeviceFake>();
        return (device, (DeviceFake)(object)device);
    }

    public IEnumerable<object[]> CallsTo(string name)
    {
        lock (Calls)
            return Calls.Where(call => call.Name == name).Select(call => call.Args).ToList();
    }

    protected override object Invoke(MethodInfo targetMethod, object[] args)
    {
        lock (Calls)
            Calls.Add((targetMethod.Name, args));
        var type = targetMethod.ReturnType;
        return Answer(targetMethod.Name)
               ?? (type.IsValueType && type != typeof(void) && Nullable.GetUnderlyingType(type) == null
                   ? Activator.CreateInstance(type)
                   : null);
    }
}
