using System;
using System.Text;
using LorsaLix.Device;

namespace GeneralModuleCore.Device.ElE4
{
    /// <summary>
    /// Talks to an ElE4 board through a DeviceConnection. No framing is added: a command goes out as
    /// its bytes (command text, then any payload) and exactly the expected number of reply bytes is
    /// read back. Failed exchanges go to LogException and give null.
    /// </summary>
    public abstract class AbstractElE4DeviceDriver : IDeviceDriver
    {
        private readonly DeviceLink _link;

        protected AbstractElE4DeviceDriver()
        {
            _link = new DeviceLink(LogException);
        }

        protected abstract void LogException(Exception exception);

        public bool ConnectLocked(string portName) => _link.Connect(portName);

        public void DisconnectLocked() => _link.Disconnect();

        public bool IsConnectedLocked() => _link.IsConnected();

        public bool ReconnectLocked() => _link.Reconnect();

        public byte[] SendCommandWithResponseLocked(byte[] message, int responseLength)
        {
            return _link.Exchange(connection =>
            {
                connection.DiscardInput();
                connection.Write(message);
                var response = new byte[responseLength];
                connection.Read(response, responseLength);
                return response;
            }, null);
        }

        public byte[] SendCommandWithResponseLocked(string command, int responseLength)
        {
            return SendCommandWithResponseLocked(Encoding.ASCII.GetBytes(command), responseLength);
        }

        public void SendCommandWithNoResponseLocked(string command)
        {
            _link.Exchange(connection =>
            {
                connection.Write(Encoding.ASCII.GetBytes(command));
                return true;
            }, false);
        }
    }
}
