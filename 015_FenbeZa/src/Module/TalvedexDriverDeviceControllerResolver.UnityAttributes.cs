/*
 * Builds a lens driver controller through the Unity container for one electronics entry and
 * records it in a holder under its entity id. Get, Unregister and UnregisterAll act only on that
 * holder. Both dependencies are set by property injection when the container builds this resolver.
 */
using Unity;
using Unity.Attributes;
using Unity.Interception.ContainerIntegration;
using Unity.Interception.Interceptors.InstanceInterceptors.InterfaceInterception;
using Unity.Resolution;
using FenbeZa.Device;
using FenbeZa.Holders;
using ZalvaNex.Device;
using LorsaLix.Device;
using LorsaLix.Dtos;
using CylaTo.Module;

// ReSharper disable once CheckNamespace

namespace FenbeZa.Module
{
    public class TalvedexDriverDeviceControllerResolver : IDeviceControllerResolver
    {
        [Dependency]
        public IContextResolver Resolver { private get; set; }

        [Dependency]
        public ITalvedexDriverDeviceControllerHolder ProductControllersHolder { private get; set; }

        public ISpecificDeviceController Resolve(ElectronicProperties electronicProperties, EntityId id, EConnectionType connectionType)
        {
            // The override names must match the parameter names of the
            // TalvedexDriverInterceptorController constructor. Renaming either side makes Unity
            // fail to resolve the controller.
            var controller = Resolver.Resolve<ITalvedexDriverInterceptorController>(
                new ParameterOverride("electronicsType", electronicProperties),
                new ParameterOverride("isEthernetConnection", connectionType == EConnectionType.Ethernet)
            );
            // Registration happens before the return, so Get with this id finds the controller as
            // soon as Resolve completes. Under the per-resolve lifetime, each call creates a new
            // controller.
            ProductControllersHolder.Register(id, controller);
            return controller;
        }

        #region Implementation of IDeviceControllerHolder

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

        #endregion
    }

}
