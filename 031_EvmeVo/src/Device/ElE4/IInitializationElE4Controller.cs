using LorsaLix.Device;

namespace EvmeVo.Device.ElE4
{
    /// <summary>
    /// Identifies the ElE4 driver behind a serial port.
    /// </summary>
    public interface IInitializationElE4Controller : IDeviceController
    {
    }
}
