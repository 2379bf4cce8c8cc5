/*
 * Resolves a device controller for one electronics through the dependency container and records it
 * in an injected holder keyed by entity id, which Get, Unregister and UnregisterAll then work
 * through. Both collaborators are set by property injection, so the container must fill them
 * before any method runs, and Resolve must run for an id before Get can return its controller.
 */
namespace MrE2Module.Module
{
	using LorsaLix.Dtos;
	using Unity;
	using Unity.Resolution;
	using Device;
	using MrE2Module.Holders;
	using LorsaLix.Device;
	using CylaTo.Module;

	public class MrE2DeviceControllerResolver : IDeviceControllerResolver
	{
		#region Public Properties

		/// <summary>
		/// The setter is public only for injection, and the private getter keeps the holder hidden
		/// from callers.
		/// </summary>
		[Dependency]
		public IMrE2ForMr15Dash30DeviceControllerHolder ProductControllersHolder { private get; set; }

		[Dependency]
		public IContextResolver Resolver { private get; set; }

		#endregion Public Properties

		#region Public Methods 

		public ISpecificDeviceController Resolve(ElectronicProperties electronicProperties, EntityId id, EConnectionType connectionType)
		{
			// The electronic properties reach the controller's constructor through a parameter
			// override named "electronicsType".
			var productDeviceController = Resolver.Resolve<IMrE2ForMr15Dash30InterceptorController>(
				new ParameterOverride("electronicsType", electronicProperties));
			ProductControllersHolder.Register(id, productDeviceController);
			return productDeviceController;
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

		#endregion Public Methods
	}
}
