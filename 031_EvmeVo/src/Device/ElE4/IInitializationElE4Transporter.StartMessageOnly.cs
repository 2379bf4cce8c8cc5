/*
 * Adds one call that sends a start message and returns a bool to the device transporter contract.
 */
using LorsaLix.Device;

namespace EvmeVo.Device.ElE4
{
    public interface IInitializationElE4Transporter: IDeviceTransporter
    {
        bool SendStartMessage();
    }
}
