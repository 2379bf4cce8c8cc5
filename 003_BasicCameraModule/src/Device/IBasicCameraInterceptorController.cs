using BasicCameraModuleSdk.Device;

namespace BasicCameraModule.Device
{
    /// <summary>
    /// Separate interface so the container can resolve the intercepted camera controller.
    /// </summary>
    public interface IBasicCameraInterceptorController : IBasicCameraDeviceController
    {
    }
}
