/*
 * Operations the ElE4 controller needs during discovery: connect, send the start message, read the
 * serial number, and disconnect.
 */
namespace EvmeVo.Device.ElE4
{
    public interface IInitializationElE4Transporter : LorsaLix.Device.IDeviceTransporter
    {
        bool SendStartMessage();
        string GetElectronicSerialNumber();
        bool Connect(LorsaLix.Device.IDevicePort port);
        void Disconnect();
        bool IsConnected();
        bool Reconnect();
    }
}
