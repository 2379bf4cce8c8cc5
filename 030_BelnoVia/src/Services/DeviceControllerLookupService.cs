/*
 * Finds the device controller for an electronic by resolving the IDeviceControllerResolver
 * registered for its electronic type, then asking that resolver for the controller by electronic
 * id. The injected context resolver must be set before either overload is called.
 */
using EvmeVo.Dtos;
using EvmeVo.Services;
using LorsaLix.Device;
using LorsaLix.Dtos;
using Unity;

namespace BelnoVia.Services;

public class DeviceControllerLookupService : IDeviceControllerLookupService
{
    private IPlatformContextResolver _contextResolver;

    [Dependency]
    public IPlatformContextResolver ContextResolver
    {
        set => _contextResolver = value;
    }

    /// <summary>
    /// Takes the type from the item's Properties and the id from the item, then behaves like the
    /// second overload.
    /// </summary>
    public ISpecificDeviceController GetController(ElectronicItemState electronic)
    {
        return _contextResolver.Resolve<IDeviceControllerResolver>(electronic.Properties.Type).Get(electronic.Id);
    }

    public ISpecificDeviceController GetController(ElectronicType electronicType, EntityId electronicId)
    {
        return _contextResolver.Resolve<IDeviceControllerResolver>(electronicType).Get(electronicId);
    }
}
