/*
 * Returns every IDeviceError registered for an electronic type, using the context resolver
 * injected by Unity.
 */
using System.Collections.Generic;
using System.Linq;
using EvmeVo.Services;
using LorsaLix.Dtos;
using Unity;

namespace BelnoVia.Services;

public class DeviceErrorResolverService : IDeviceErrorResolverService
{
    private IPlatformContextResolver _contextResolver;

    [Dependency]
    public IPlatformContextResolver ContextResolver
    {
        set => _contextResolver = value;
    }

    public IList<IDeviceError> ResolveDeviceErrors(ElectronicType electronicType)
    {
        // ToList turns the resolved sequence into a list for the caller.
        return _contextResolver.ResolveAll<IDeviceError>(electronicType).ToList();
    }
}
