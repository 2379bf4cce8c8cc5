/*
 * Creates a driver controller through the container for each electronics entry and stores it in
 * the injected holder under the entity id. It passes the electronics description and an Ethernet
 * flag as constructor overrides. Lookups and removals go straight to that holder.
 */
using FenbeZa.Device;
using FenbeZa.Holders;
using ZalvaNex.Device;
using LorsaLix.Device;
using LorsaLix.Dtos;
using CylaTo.Module;
using Unity;
using Unity.Resolution;

namespace FenbeZa.Module;

public class TalvedexDriverDeviceControllerResolver : IDeviceControllerResolver
{
  [Dependency]
  public IContextResolver Resolver { private get; set; }

  [Dependency]
  public ITalvedexDriverDeviceControllerHolder ProductControllersHolder { private get; set; }

  public ISpecificDeviceController Resolve(ElectronicProperties electronicProperties, EntityId id, EConnectionType connectionType)
  {
    // Any connection type other than Ethernet yields false for isEthernetConnection.
    var controller = Resolver.Resolve<ITalvedexDriverInterceptorController>(new ParameterOverride("electronicsType", electronicProperties),
                                                                             new ParameterOverride("isEthernetConnection", connectionType == EConnectionType.Ethernet));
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
