/*
 * Creates a GenICam interceptor controller for an electronic through the Unity context resolver
 * and stores it in the shared controller holder under the entity id. Later lookups and
 * unregistering go straight to that holder, so Resolve must run for an id before Get returns its
 * controller.
 */
using GenICamDriverModule.Device;
using GenICamDriverModule.Holders;
using GenICamModuleSdk.Device;
using LorsaLix.Device;
using LorsaLix.Dtos;
using CylaTo.Module;
using Unity;
using Unity.Resolution;

namespace GenICamDriverModule.Module;

public class GenICamDeviceControllerResolver : IDeviceControllerResolver
{
    [Dependency]
    public IContextResolver Resolver { private get; set; }

    [Dependency]
    public IGenICamDeviceControllerHolder ProductControllersHolder { private get; set; }

    public ISpecificDeviceController Resolve(ElectronicProperties electronicProperties, EntityId id,
        EConnectionType connectionType)
    {
        // The override injects the electronic properties into the constructor parameter named
        // "electronicsType"; that name must match the controller's parameter.
        var ctrl = Resolver.Resolve<IGenICamInterceptorController>(new ParameterOverride("electronicsType",
            electronicProperties));

        ProductControllersHolder.Register(id, ctrl);

        return ctrl;
    }

    public ISpecificDeviceController Get(EntityId electronicId)
    {
        return ProductControllersHolder.Get(electronicId);
    }

    public void UnregisterAll()
    {
        ProductControllersHolder.UnregisterAll();
    }

    public void Unregister(EntityId electronicId)
    {
        ProductControllersHolder.Unregister(electronicId);
    }
}
