/*
 * Exposes the same members as FaceDetectionSetupController by forwarding each one to an inner
 * instance. The registrar gives this type its own interface and registers it with interception
 * members, so the container can add behaviour around its calls while the plain controller stays
 * unchanged.
 */
using ZalvaNex.Device;
using LorsaLix.Dtos;
using GeneralAutofocusSetup.Device;
using MrEModuleSdk.Devices.Mre2;

using ICC4cPwmSdk.Device;
using ElE4ModuleSdk.Device;

namespace FaceDetectionSetup.Module
{
    public interface IFaceDetectionSetupInterceptorController : IFaceDetectionSetupController
    {
    }

    public class FaceDetectionSetupInterceptorController : IFaceDetectionSetupInterceptorController
    {
        /// <summary>
        /// The wrapped controller is created here rather than injected, so each interceptor owns
        /// exactly one inner controller.
        /// </summary>
        private IFaceDetectionSetupController _sourceController;
        /// <summary>
        /// The parameter names must match the ParameterOverride names used in
        /// FaceDetectionSetupResolver. If a name differs, Unity will not apply that override.
        /// </summary>
        public FaceDetectionSetupInterceptorController(ElectronicProperties electronicsType, IGeneralSetupLensDriver lensDriver, IMrEDeviceController mrEController, IGeneralSetupCamera wideCamera, IGeneralSetupCamera mirrorCamera)
        {
            _sourceController = new FaceDetectionSetupController(electronicsType, lensDriver, mrEController, wideCamera, mirrorCamera);
        }
        
        public IGeneralSetupLensDriver LensDriver => _sourceController.LensDriver;
        public IMrEDeviceController MrEController => _sourceController.MrEController;
        public IGeneralSetupCamera WideCamera => _sourceController.WideCamera;
        public IGeneralSetupCamera MirrorCamera => _sourceController.MirrorCamera;

        public bool IsGenICam()
        {
            return _sourceController.IsGenICam();
        }
    }
}
