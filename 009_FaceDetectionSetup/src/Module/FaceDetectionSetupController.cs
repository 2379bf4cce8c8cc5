/*
 * Groups the devices one face detection setup needs: a lens driver, an MrE controller and two
 * cameras, one wide and one mirror. All four are fixed at construction and only read afterwards.
 * IsGenICam answers for the whole setup by asking the wide camera.
 */
using GeneralAutofocusSetup.Device;
using LorsaLix.Dtos;

using MrEModuleSdk.Devices.Mre2;

using ElE4ModuleSdk.Device;
using ZalvaNex.Device;

namespace FaceDetectionSetup.Module
{
    public interface IFaceDetectionSetupController
    {
        IGeneralSetupLensDriver LensDriver { get; }
        IMrEDeviceController MrEController { get; }
        IGeneralSetupCamera WideCamera { get; }
        IGeneralSetupCamera MirrorCamera { get; }
        bool IsGenICam();
    }

    public class FaceDetectionSetupController : IFaceDetectionSetupController
    {
        /// <summary>
        /// ElectronicsType is not part of IFaceDetectionSetupController, so callers that only hold
        /// the interface cannot read it.
        /// </summary>
        public ElectronicProperties ElectronicsType { get; }
        public FaceDetectionSetupController(ElectronicProperties electronicsType, IGeneralSetupLensDriver lensDriver, IMrEDeviceController mrEController, IGeneralSetupCamera wideCamera, IGeneralSetupCamera mirrorCamera)
        {
            ElectronicsType = electronicsType;
            LensDriver = lensDriver;
            MrEController = mrEController;
            WideCamera = wideCamera;
            MirrorCamera = mirrorCamera;
        }

        public IGeneralSetupLensDriver LensDriver { get; }
        public IMrEDeviceController MrEController { get; }
        public IGeneralSetupCamera WideCamera { get; }
        public IGeneralSetupCamera MirrorCamera { get; }

        /// <summary>
        /// Only the wide camera is checked. The resolver always builds both cameras from the same
        /// controller kind, so the mirror camera is assumed to match.
        /// </summary>
        public bool IsGenICam() 
        {
            return WideCamera.IsGenIcam();
        }
    }
}
