/*
 * Operations the Gardasoft controller needs during discovery: connect, disconnect, and read the
 * firmware version and serial number.
 */
using LorsaLix.Dtos;

namespace EvmeVo.Device.Gardasoft
{
    public interface IInitializationGardasoftTransporter : LorsaLix.Device.IDeviceTransporter
    {

        bool Connect(LorsaLix.Device.IDevicePort port);
        void Disconnect();
        bool IsConnected();
        bool Reconnect();

        string GetFirmwareVersion();
        string GetElectronicSerialNumber();
    }
}
