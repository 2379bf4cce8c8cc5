using XprDriverModuleSdk.Device;

namespace XprDriverModule.Device
{
    /// <summary>
    /// Separate interface so the container can resolve the intercepted XPR driver controller.
    /// </summary>
    public interface IXprDriverInterceptorController : IXprDriverDeviceController
    {
    }
}
