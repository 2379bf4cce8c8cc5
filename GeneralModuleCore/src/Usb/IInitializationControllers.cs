using LorsaLix.Device;

namespace GeneralModuleCore.Usb
{
    /// <summary>
    /// Probes a USB serial port for an ElE4 driver.
    /// </summary>
    public interface IInterceptorInitializationElE4Controller : IInterceptorInitializationController
    {
    }

    /// <summary>
    /// Identifies the Zendalin board behind a USB serial port.
    /// </summary>
    public interface IInitializationZendalinDeviceController : IDeviceController
    {
    }

    public interface IInterceptorInitializationZendalinController : IInterceptorInitializationController
    {
    }
}
