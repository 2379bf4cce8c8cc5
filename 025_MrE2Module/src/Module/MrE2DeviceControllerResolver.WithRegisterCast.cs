/*
 * Resolves a new controller from the Unity container, passing the electronics properties as the
 * constructor parameter named electronicsType, and registers it in a holder under the entity id.
 * Get, Unregister and UnregisterAll forward to that same holder, so Get finds a controller only
 * after Resolve has run for its id.
 */
using MrE2Module.Device;
using MrE2Module.Holders;

using MrE2ModuleSdk.Device;

using LorsaLix;
using LorsaLix.Device;
using LorsaLix.Dtos;

using CylaTo.Module;

using Unity.Attributes;
using Unity.Resolution;

namespace MrE2Module.Module
{
    public class MrE2DeviceControllerResolver : IDeviceControllerResolver
    {
        [Dependency]
        public IMrE2ForMr15Dash30DeviceControllerHolder ProductControllersHolder { private get; set; }
        [Dependency]
        public IContextResolver Resolver { private get; set; }

        public ISpecificDeviceController Resolve(ElectronicProperties electronicProperties, LorsaLix.Dtos.EntityId id, EConnectionType connectionType)
        {
            var specificDeviceController = Resolver.Resolve<IMrE2ForMr15Dash30InterceptorController>(
                    new ParameterOverride("electronicsType", electronicProperties)
                );
            // The resolved interceptor is cast to the device controller interface before it is
            // stored; an object that doesn't implement that interface throws InvalidCastException
            // here, before anything is registered.
            ProductControllersHolder.Register(id, (IMrE2ForMr15Dash30DeviceController)specificDeviceController);
            return specificDeviceController;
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
}
