using GenICamModuleSdk.Device;

namespace GenICamDriverModule.Device
{
    /// <summary>
    /// The controller the module hands out: the SDK controller, wrapped so interception behaviours can apply.
    /// </summary>
    public interface IGenICamInterceptorController : IGenICamDeviceController
    {
    }
}
