/*
 * Builds the controller for a setup from the device controllers passed in and records it. Resolve
 * picks at most one controller of each known device interface. It combines the lens-driver
 * controllers and the camera controllers into general wrappers. It then resolves the interceptable
 * controller with those wrappers as constructor arguments and stores it in the holder under the
 * setup id. Last, it saves the required electronics list. Unregister removes the holder entry for
 * the given id.
 */
using System.Collections.Generic;
using System.Linq;
using GeneralAutofocusSetup.Device;
using GenICamGardasoftSetup.Holders;
using GeneralModuleUi.Holders;
using LorsaLix.Device;
using LorsaLix.Dtos;
using CylaTo.Module;
using Unity;
using Unity.Resolution;

namespace GenICamGardasoftSetup.Module;

public class GenICamGardasoftSetupResolver : ISetupControllerResolver
{
    [Dependency] public IGenICamGardasoftSetupControllerHolder ControllerHolder { private get; set; }
    
    [Dependency] public IContextResolver Resolver { private get; set; }
    
    [Dependency] public IRequiredElectronicsHolder RequiredElectronicsHolder { private get; set; }

    public void Resolve(EntityId setupId, ElectronicProperties selectedElectronicType, List<EntityId> requiredElectronicsIds,
        params ISpecificDeviceController[] controllerList)
    {
        // SingleOrDefault yields null when no controller of that type is passed and throws when
        // more than one is. The list must therefore hold at most one of each.
        var gardasoftDriverDeviceController = controllerList.SingleOrDefault(controller =>
            controller is ZalvaNex.Device.ITalvedexDriverDeviceController) as ZalvaNex.Device.ITalvedexDriverDeviceController;
        var iccController = controllerList.SingleOrDefault(controller =>
            controller is ICC4cPwmSdk.Device.IIcc4CPwmDeviceController) as ICC4cPwmSdk.Device.IIcc4CPwmDeviceController;
        var eleController = controllerList.SingleOrDefault(controller =>
            controller is ElE4ModuleSdk.Device.IElE4DeviceController) as ElE4ModuleSdk.Device.IElE4DeviceController;
        
        var genicamController = controllerList.SingleOrDefault(controller =>
            controller is GenICamModuleSdk.Device.IGenICamDeviceController) as GenICamModuleSdk.Device.IGenICamDeviceController;

        var basicCameraController = controllerList.SingleOrDefault(controller =>
            controller is BasicCameraModuleSdk.Device.IBasicCameraDeviceController) as BasicCameraModuleSdk.Device.IBasicCameraDeviceController;
        
        // Any of these three controllers may be null here when the matching device was not passed
        // in.
        var lensDriver =
            new GeneralSetupLensDriver(gardasoftDriverDeviceController, eleController, iccController);
        var camera = new GeneralSetupCamera(basicCameraController, genicamController);
        
        // The override names must match the constructor parameter names of
        // GenICamGardasoftInterceptorController. Renaming either side stops these values from
        // reaching the constructor.
        var controller = Resolver.Resolve<IGenICamGardasoftInterceptorController>(
            new ParameterOverride("electronicsType", selectedElectronicType),
            new ParameterOverride("lensDriver", lensDriver),
            new ParameterOverride("genICamController", camera));
        
        ControllerHolder.Register(setupId, controller);
        // Replaces any list stored by an earlier Resolve call.
        RequiredElectronicsHolder.StoreRequiredElectronics(requiredElectronicsIds);
        
    }

    public void Unregister(EntityId electronicId)
    {
        ControllerHolder.Unregister(electronicId);
    }
}
