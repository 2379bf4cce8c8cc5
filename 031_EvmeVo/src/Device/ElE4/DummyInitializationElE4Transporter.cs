/*
 * Stands in for the ElE4 hardware transporter: Connect and Reconnect always succeed and only set
 * an in-memory flag, Disconnect clears it, IsConnected reports it, the start message always
 * reports success, and the serial number is the fixed string ELE41234.
 */
using LorsaLix.Device;

namespace EvmeVo.Device.ElE4
{
    public class DummyInitializationElE4Transporter : IInitializationElE4Transporter
    {
        private bool _isConnected;

        public bool Connect(IDevicePort port)
        {
            _isConnected = true;
            return true;
        }

        public void Disconnect()
        {
            _isConnected = false;
        }

        public bool IsConnected()
        {
            return _isConnected;
        }

        public bool Reconnect()
        {
            _isConnected = true;
            return true;
        }

        public string GetElectronicSerialNumber()
        {
            return "ELE41234";
        }

        public bool SendStartMessage()
        {
            return true;
        }
    }
}
