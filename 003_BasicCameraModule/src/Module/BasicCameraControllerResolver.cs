/*
 * Creates camera controllers through the container and tracks them by electronic id. Resolve
 * builds an intercepted controller for the given electronic properties, registers it in the holder
 * under the id and returns it. Get, Unregister and UnregisterAll then work on that same holder.
 */
using BasicCameraModule.Device;
using BasicCameraModule.Holders;
using BasicCameraModuleSdk.Device;
using LorsaLix.Device;
using LorsaLix.Dtos;
using CylaTo.Module;
using Unity;
using Unity.Resolution;

namespace BasicCameraModule.Module
{
    public class BasicCameraControllerResolver : IDeviceControllerResolver
    {
        /// <summary>
        /// Both properties are filled by Unity property injection and can only be read inside this
        /// class.
        /// </summary>
        [Dependency] public IBasicCameraDeviceControllerHolder ProductControllersHolder { private get; set; }
        [Dependency] public IContextResolver Resolver { private get; set; }

        public ISpecificDeviceController Resolve(ElectronicProperties electronicProperties, EntityId id,
            EConnectionType connectionType)
        {
            // The override name binds to the constructor parameter of
            // BasicCameraInterceptorController. Because of the per-resolve lifetime, each call
            // yields a fresh controller.
            var controller = Resolver.Resolve<IBasicCameraInterceptorController>(
                new ParameterOverride("electronicsType", electronicProperties));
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
