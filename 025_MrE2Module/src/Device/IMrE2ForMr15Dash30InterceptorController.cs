using MrE2ModuleSdk.Device;

namespace MrE2Module.Device
{
    /// <summary>
    /// The SDK controller as the module registers it, so that calls through it can be intercepted.
    /// </summary>
    public interface IMrE2ForMr15Dash30InterceptorController : IMrE2ForMr15Dash30DeviceController
    {
    }
}
