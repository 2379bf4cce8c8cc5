/*
 * Builds a FoV setup controller from the device controllers passed to Resolve and stores it in the
 * controller holder under the setup id. Resolve picks each controller kind out of the params array
 * by interface type. It then resolves IFovSetupInterceptorController through the context resolver,
 * supplying every constructor argument as a named ParameterOverride. FovSetupInterceptorController
 * wraps a plain FovSetupController and forwards its properties to it. Unregister removes the
 * holder entry again.
 */
using ZalvaNex.Device;
using GeneralAutofocusSetup.Device;
using GeneralModuleUi.Holders;
using GenICamModuleSdk.Device;
using ElE4ModuleSdk.Device;
using FoVSetup.Holders;
using ICC4cPwmSdk.Device;
using MrEModuleSdk.Devices.Mre2;
using MrEModuleSdk.Devices.Mre3;
using LorsaLix.Device;
using LorsaLix.Dtos;
using CylaTo.Module;
using System.Collections.Generic;
using System.Linq;
using Unity;
using Unity.Resolution;

namespace FoVSetup.Module;

/// <summary>
/// All three collaborators are set by Unity property injection through the Dependency attributes.
/// Their getters are private, so only this class reads them.
/// </summary>
public class FovSetupResolver : ISetupControllerResolver
{
    [Dependency]
    public IContextResolver Resolver { private get; set; }

    [Dependency]
    public IFovSetupControllerHolder ControllerHolder { private get; set; }

    [Dependency]
    public IRequiredElectronicsHolder RequiredElectronicsHolder { private get; set; }

    public void Resolve(
        EntityId setupId, 
        ElectronicProperties electronicType,
        List<EntityId> requiredElectronicsIds, 
        params ISpecificDeviceController[] controllerList)
    {
        // SingleOrDefault returns null when no controller of this kind is in the array and throws
        // InvalidOperationException when there are two or more. The as cast keeps the null.
        ITalvedexDriverDeviceController gardasoftController = controllerList
                                                                .SingleOrDefault(controller =>
                                                                     controller is ITalvedexDriverDeviceController) as
                                                                ITalvedexDriverDeviceController;

        // Takes the GenICam controllers in array order. Index 0 becomes the mirror camera and
        // index 1 the wide camera, so the array must hold at least two. With fewer, the indexing
        // below throws ArgumentOutOfRangeException.
        var cameraList = controllerList.Where(controller =>
            controller is IGenICamDeviceController)
            .ToList();

        // Same rule as the lens controller above: a missing kind gives null, and a duplicate
        // throws.
        IMrE2DeviceController mrE2Controller = controllerList
                                                .SingleOrDefault(controller =>
                                                    controller is IMrE2DeviceController) as
                                                IMrE2DeviceController;
        
        IElE4DeviceController elE4Controller = controllerList
                                                .SingleOrDefault(controller =>
                                                    controller is IElE4DeviceController) as
                                                IElE4DeviceController;

        IMrE3DeviceController mrE3Controller = controllerList
                                                .SingleOrDefault(controller =>
                                                    controller is IMrE3DeviceController) as
                                                IMrE3DeviceController;

        IIcc4CPwmDeviceController iccController = controllerList
                                                .SingleOrDefault(controller =>
                                                    controller is IIcc4CPwmDeviceController) as
                                                IIcc4CPwmDeviceController;

        // Unity matches these overrides to the FovSetupInterceptorController constructor by
        // parameter name. Renaming a constructor parameter therefore needs the matching string
        // here changed too. The ICC controller is passed twice: once inside the lens driver and
        // once on its own.
        IFovSetupInterceptorController controller = Resolver.Resolve<IFovSetupInterceptorController>(
            new ParameterOverride(
                "electronicsType",
                electronicType),
            new ParameterOverride(
                "lensDriver",
                new GeneralSetupLensDriver(gardasoftController,
                                           elE4Controller,
                                           iccController)),
            new ParameterOverride(
                "mirrorCamera",
                cameraList[0]),
            new ParameterOverride(
                "wideCamera",
                cameraList[1]),
            new ParameterOverride(
                "mrE2Controller",
                mrE2Controller),
            new ParameterOverride(
                "mrE3Controller",
                mrE3Controller),
            new ParameterOverride(
                "iccController",
                iccController));

        // The controller is keyed by setupId. The required electronics list goes into a single
        // shared slot, so each Resolve replaces the list stored by an earlier one.
        ControllerHolder.Register(setupId, controller);
        RequiredElectronicsHolder.StoreRequiredElectronics(requiredElectronicsIds);
    }

    /// <summary>
    /// Removes only the holder entry for that id; the stored required electronics list stays as it
    /// is.
    /// </summary>
    public void Unregister(EntityId electronicId)
    {
        ControllerHolder.Unregister(electronicId);
    }
}

/// <summary>
/// Plain data holder over its primary-constructor arguments. Each property returns the captured
/// argument unchanged, including null for a controller the resolver did not find. It is the only
/// type shown that exposes ElectronicsType.
/// </summary>
public class FovSetupController(
    ElectronicProperties electronicsType,
    IGeneralSetupLensDriver lensDriver,
    IGenICamDeviceController mirrorCamera,
    IGenICamDeviceController wideCamera,
    IMrE2DeviceController mrE2Controller,
    IMrE3DeviceController mrE3Controller,
    IIcc4CPwmDeviceController iccController) : IFovSetupController
{
    public ElectronicProperties ElectronicsType => electronicsType;
    public IGeneralSetupLensDriver LensDriver => lensDriver;

    public IGenICamDeviceController WideCamera => wideCamera;
    public IGenICamDeviceController MirrorCamera => mirrorCamera;
    public IMrE2DeviceController MrE2Controller => mrE2Controller;
    public IMrE3DeviceController MrE3Controller => mrE3Controller;
    public IIcc4CPwmDeviceController IccController => iccController;
}

/// <summary>
/// Builds a FovSetupController from its constructor arguments and answers the six
/// IFovSetupController properties by forwarding to that inner instance. It has no ElectronicsType
/// property, so the electronics type lives only inside the inner controller.
/// </summary>
public class FovSetupInterceptorController : IFovSetupInterceptorController, IFovSetupController
{
    private IFovSetupController _sourceController;

    public FovSetupInterceptorController(
        ElectronicProperties electronicsType,
        IGeneralSetupLensDriver lensDriver,
        IGenICamDeviceController mirrorCamera,
        IGenICamDeviceController wideCamera,
        IMrE2DeviceController mrE2Controller,
        IMrE3DeviceController mrE3Controller,
        IIcc4CPwmDeviceController iccController)
    {
        // The inner controller is created once in the constructor, and the field is never
        // reassigned afterwards.
        _sourceController = new FovSetupController(electronicsType,
            lensDriver,
            mirrorCamera,
            wideCamera,
            mrE2Controller,
            mrE3Controller,
            iccController);
    }

    public IGeneralSetupLensDriver LensDriver => _sourceController.LensDriver;
    public IGenICamDeviceController MirrorCamera => _sourceController.MirrorCamera;
    public IGenICamDeviceController WideCamera => _sourceController.WideCamera;
    public IMrE2DeviceController MrE2Controller => _sourceController.MrE2Controller;
    public IMrE3DeviceController MrE3Controller => _sourceController.MrE3Controller;
    public IIcc4CPwmDeviceController IccController => _sourceController.IccController;
}
