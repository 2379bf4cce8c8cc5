using System;
using System.Text;
using LorsaLix.Device;

namespace GeneralModuleCore.Device.Gardasoft
{
    /// <summary>
    /// Text protocol: a command is sent as ASCII followed by a carriage return, and the answer is one
    /// line ending in a line feed. Failed exchanges go to LogException and give null.
    /// </summary>
    public abstract class AbstractGardasoftGeneralDriver : IDeviceDriver
    {
        private readonly DeviceLink _link;

        protected AbstractGardasoftGeneralDriver()
        {
            _link = new DeviceLink(LogException);
        }

        protected abstract void LogException(Exception exception);

        public bool ConnectLocked(string portName) => _link.Connect(portName);

        public void DisconnectLocked() => _link.Disconnect();

        public bool IsConnectedLocked() => _link.IsConnected();

        public bool ReconnectLocked() => _link.Reconnect();

        public string SendCommandWithResponseLocked(string command)
        {
            return _link.Exchange(connection =>
            {
                connection.DiscardInput();
                connection.Write(Encoding.ASCII.GetBytes(command + "\r"));
                return connection.ReadLine();
            }, null);
        }

        public void SendCommandWithNoResponseLocked(string command)
        {
            _link.Exchange(connection =>
            {
                connection.Write(Encoding.ASCII.GetBytes(command + "\r"));
                return true;
            }, false);
        }
    }
}
