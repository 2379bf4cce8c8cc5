using System.Collections.Generic;
using System.Linq;
using Castle.DynamicProxy;
using CylaTo.Module;
using EvmeVo.Dtos;
using EvmeVo.Services;
using GenICamModuleSdk.Device;
using LorsaLix.Dtos;
using Unity;
using Unity.Injection;
using Unity.Lifetime;

namespace GenICam.Tests;

/// <summary>
/// Loads a module registrar into its own container as the host's ApplicationCoreLoader does.
/// </summary>
internal static class ModuleHost
{
    public static UnityContainer Load(IModuleRegistrar registrar, bool isDevelopment)
    {
        var moduleContext = new ModuleContextDto(new UnityContainer(), new ElectronicType(registrar.Id, null));
        registrar.Register(moduleContext.Context, isDevelopment);
        moduleContext.Context.RegisterInstance(moduleContext);
        moduleContext.Context.RegisterType<IContextResolver, ContextResolver>(new ContainerControlledLifetimeManager(),
            new InjectionMethod("PostConstructor", moduleContext.Context));
        return moduleContext.Context;
    }
}

/// <summary>
/// A camera controller whose features are plain values: Set&lt;Name&gt; stores, Get&lt;Name&gt;/Is&lt;Name&gt; answers
/// (or the type's default); every call is recorded.
/// </summary>
internal class FakeCamera : IInterceptor
{
    public readonly Dictionary<string, object> Values = new();
    public readonly List<string> Calls = new();

    public IGenICamDeviceController Controller => new ProxyGenerator().CreateInterfaceProxyWithoutTarget<IGenICamDeviceController>(this);

    public void Intercept(IInvocation invocation)
    {
        var name = invocation.Method.Name;
        lock (Calls)
            Calls.Add(name + "(" + string.Join(",", invocation.Arguments) + ")");
        var key = name.StartsWith("Get") || name.StartsWith("Set") ? name[3..] : name;
        if (name.StartsWith("Set") && invocation.Arguments.Length > 0)
            lock (Values) Values[key] = invocation.Arguments.Last();
        else if (invocation.Method.ReturnType != typeof(void))
            lock (Values)
                invocation.ReturnValue = Values.TryGetValue(key, out var value) ? value
                    : invocation.Method.ReturnType.IsValueType ? System.Activator.CreateInstance(invocation.Method.ReturnType) : null;
    }
}
