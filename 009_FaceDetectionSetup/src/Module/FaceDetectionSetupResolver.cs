/*
 * Builds a face detection setup controller from a set of device controllers and records it.
 * Resolve picks controllers out by interface, wraps the lens-driver controllers in one
 * GeneralSetupLensDriver and two camera controllers in GeneralSetupCamera objects, and asks the
 * injected resolver for an IFaceDetectionSetupInterceptorController. These objects go in as named
 * constructor parameter overrides. The result is registered under the setup id, and the required
 * electronics ids are stored; Unregister removes a holder entry again.
 */
using ElE4ModuleSdk.Device;
using ZalvaNex.Device;
using GeneralAutofocusSetup.Device;
using GeneralModuleUi.Holders;
using MrEModuleSdk.Devices.Mre2;
using LorsaLix.Device;
using LorsaLix.Dtos;
using CylaTo.Module;

using ICC4cPwmSdk.Device;

using System.Collections.Generic;
using System.Linq;

namespace FaceDetectionSetup.Module
{
    public class FaceDetectionSetupResolver : ISetupControllerResolver
    {
        /// <summary>
        /// Set by Unity property injection; the private getter lets the container assign the
        /// dependency while only this class reads it.
        /// </summary>
        [Unity.Dependency]
        public IContextResolver Resolver { private get; set; }

        [Unity.Dependency]
        public FaceDetectionSetup.Holders.IFaceDetectionSetupControllerHolder ControllerHolder { private get; set; }

        [Unity.Dependency]
        public IRequiredElectronicsHolder RequiredElectronicsHolder { private get; set; }
        /// <summary>
        /// Expects at most one controller of each lens-driver or MrE type and at least two cameras
        /// of one family; an absent lens-driver or MrE type yields null, which is passed on as it
        /// is.
        /// </summary>
        public void Resolve(EntityId setupId, ElectronicProperties electronicType, List<EntityId> requiredElectronicsIds, params ISpecificDeviceController[] controllerList)
        {
            // SingleOrDefault throws InvalidOperationException when two controllers share the
            // interface, so duplicates stop the resolve before anything is registered.
            var gardasoftController = controllerList.SingleOrDefault(controller => controller is ITalvedexDriverDeviceController) as ITalvedexDriverDeviceController;
            var mrcController = controllerList.SingleOrDefault(controller => controller is IElE4DeviceController) as IElE4DeviceController;
            var iccController = controllerList.SingleOrDefault(controller => controller is IIcc4CPwmDeviceController) as IIcc4CPwmDeviceController;

            var mrEController = controllerList.SingleOrDefault(controller => controller is IMrEDeviceController) as IMrEDeviceController;

            // Basic cameras take precedence: GenICam controllers are considered only when no basic
            // camera is present, so in a mix only the basic ones are used.
            var basOrGenCamController = controllerList.Where(controller => controller is BasicCameraModuleSdk.Device.IBasicCameraDeviceController).ToList();
            IFaceDetectionSetupController setupController;
            if (basOrGenCamController.Count == 0)
            {
                basOrGenCamController = controllerList.Where(controller => controller is GenICamModuleSdk.Device.IGenICamDeviceController).ToList();
                // Index 0 becomes the wide camera and index 1 the mirror camera, in arrival order;
                // with fewer than two controllers the indexer throws ArgumentOutOfRangeException,
                // and any beyond two are ignored.
                setupController = Resolver.Resolve<IFaceDetectionSetupInterceptorController>(
                    new Unity.Resolution.ParameterOverride("electronicsType", electronicType),
                    new Unity.Resolution.ParameterOverride("lensDriver", new GeneralSetupLensDriver(gardasoftController, mrcController, iccController)),
                    new Unity.Resolution.ParameterOverride("mrEController", mrEController),
                    new Unity.Resolution.ParameterOverride("wideCamera", new GeneralSetupCamera(null, basOrGenCamController[0] as GenICamModuleSdk.Device.IGenICamDeviceController)),
                    new Unity.Resolution.ParameterOverride("mirrorCamera", new GeneralSetupCamera(null, basOrGenCamController[1] as GenICamModuleSdk.Device.IGenICamDeviceController))
                    );
            }
            else
            {
                // Same overrides as the GenICam branch, but the camera goes in
                // GeneralSetupCamera's first argument with null as the second.
                setupController = Resolver.Resolve<IFaceDetectionSetupInterceptorController>(
                    new Unity.Resolution.ParameterOverride("electronicsType", electronicType),
                    new Unity.Resolution.ParameterOverride("lensDriver", new GeneralSetupLensDriver(gardasoftController, mrcController, iccController)),
                    new Unity.Resolution.ParameterOverride("mrEController", mrEController),
                    new Unity.Resolution.ParameterOverride("wideCamera", new GeneralSetupCamera(basOrGenCamController[0] as BasicCameraModuleSdk.Device.IBasicCameraDeviceController, null)),
                    new Unity.Resolution.ParameterOverride("mirrorCamera", new GeneralSetupCamera(basOrGenCamController[1] as BasicCameraModuleSdk.Device.IBasicCameraDeviceController, null))
                    );
            }

            // Both holders are written only after resolving succeeded, so an exception above
            // leaves them untouched.
            ControllerHolder.Register(setupId, setupController);
            RequiredElectronicsHolder.StoreRequiredElectronics(requiredElectronicsIds);
        }
        public void Unregister(EntityId electronicId)
        {
            // Passes the id straight to the holder, where Register keyed entries by setup id.
            ControllerHolder.Unregister(electronicId);
        }
    }
}
