using GeneralModuleCore.Device.Zendalin;
using LorsaLix.Device;

namespace MrE2ModuleSdk.Device
{
    /// <summary>
    /// Driver of the MR-E-2 board on its USB COM port.
    /// </summary>
    public class MrE2DeviceDriver : AbstractZendalinComPortDeviceDriver, IKummenbergDeviceDriver
    {
    }
}
