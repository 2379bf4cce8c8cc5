/*
 * Looks up the UI systems through the injected context resolver. Device systems are resolved for
 * one electronic type, and platform systems are resolved without a key. The lists the resolver
 * returns are passed straight back to the caller.
 */
using System.Collections.Generic;
using GeneralModuleUi.Device;
using EvmeVo.Services;
using LorsaLix.Dtos;
using BelnoVia.Systems.UiDeviceSystems;
using Unity;

namespace BelnoVia.Services;

public class SystemUiResolverService : ISystemUiResolverService
{
    private IPlatformContextResolver _contextResolver;

    [Dependency]
    public IPlatformContextResolver ContextResolver
    {
        set => _contextResolver = value;
    }

    public IList<IUiDeviceSystem> ResolveDeviceSystems(ElectronicType electronicsId)
    {
        return _contextResolver.ResolveAll<IUiDeviceSystem>(electronicsId);
    }

    public IList<IUiPlatformSystem> ResolvePlatformSystems()
    {
        return _contextResolver.ResolveAll<IUiPlatformSystem>();
    }
}
