using System.Text;

namespace GeneralModuleCore.Device.Kummenberg
{
    /// <summary>
    /// Kummenberg board on a serial port (or a "host:port" TCP link, see DeviceConnection).
    /// </summary>
    public abstract class AbstractKummenbergComPortDeviceDriver : AbstractKummenbergDeviceDriver
    {
        private DeviceConnection _connection;
        private string _portName;

        protected override bool Connect(string portName)
        {
            _connection?.Close();
            _connection = null;
            _portName = portName;
            _connection = DeviceConnection.Open(portName);
            return true;
        }

        protected override void Disconnect()
        {
            _connection?.Close();
            _connection = null;
        }

        protected override bool IsConnected()
        {
            return _connection != null && _connection.IsOpen;
        }

        protected override bool Reconnect()
        {
            Disconnect();
            return Connect(_portName);
        }

        protected override void WriteMessage(byte[] message)
        {
            _connection.Write(message);
        }

        protected override void DiscardBuffers()
        {
            _connection.DiscardInput();
        }

        protected override void ReadMessage(byte[] response, int responseLength)
        {
            _connection.Read(response, responseLength);
        }

        protected override void WriteStringMessage(string stringMessage)
        {
            WriteMessage(Encoding.ASCII.GetBytes(stringMessage));
        }
    }
}
