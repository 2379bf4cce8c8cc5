using LorsaLix.Device;

namespace EvmeVo.Device.Gardasoft
{
    /// <summary>
    /// Identifies the Gardasoft controller behind a serial port.
    /// </summary>
    public interface IInitializationGardasoftController : IDeviceController
    {
    }

    public interface IInterceptorInitializationGardasoftController : IInterceptorInitializationController
    {
    }

    /// <summary>
    /// Marker interface that lets the initialization driver resolve on its own.
    /// </summary>
    public interface IInitializationGardasoftDeviceDriver : IGardasoftGeneralDeviceDriver
    {
    }
}
