using LorsaLix.Device;

namespace GeneralModuleCore.Device.ElE4
{
    /// <summary>
    /// Driver of an ElE4 lens driver board.
    /// </summary>
    public interface IElE4DeviceDriver : IElE4GeneralDeviceDriver
    {
    }
}
