/*
 * Adds a firmware version query, returned as a string, to the device transporter contract.
 */
using LorsaLix.Device;

namespace EvmeVo.Device.Gardasoft
{
    public interface IInitializationGardasoftTransporter :  IDeviceTransporter
    {
        string GetFirmwareVersion();
    }
}
