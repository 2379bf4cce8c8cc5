/*
 * Creates one interceptor controller per device through the Unity context resolver and registers
 * it in a shared holder under the device's id. Get, Unregister and UnregisterAll only pass through
 * to that holder, so they act on whatever Resolve has registered.
 */
using LorsaLix.Device;
using LorsaLix.Dtos;
using CylaTo.Module;
using Unity;
using Unity.Resolution;
using XprDriverModule.Device;
using XprDriverModule.Holders;
using XprDriverModuleSdk.Device;

namespace XprDriverModule.Module
{
    public class XprDriverDeviceControllerResolver : IDeviceControllerResolver
    {
        [Dependency]
        public IContextResolver Resolver { private get; set; }
        [Dependency]
        public IXprDriverDeviceControllerHolder ProductControllersHolder { private get; set; }

        public ISpecificDeviceController Resolve(ElectronicProperties electronicProperties, EntityId id, EConnectionType connectionType)
        {
            // ParameterOverride hands the electronic properties to the constructor parameter named
            // electronicsType when Unity builds the controller.
            IXprDriverInterceptorController controller = Resolver.Resolve<IXprDriverInterceptorController>(new ParameterOverride("electronicsType", electronicProperties));
            ProductControllersHolder.Register(id, controller);

            return controller;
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
