using System.Linq;
using System.Text;
using GeneralModuleCore.Dtos;
using GeneralModuleCore.Resources;
using LorsaLix.Device;

namespace GeneralModuleCore.Device.ElE4
{
    /// <summary>
    /// Connection, handshake and identification of an ElE4 board. Connecting opens the port, sends
    /// the handshake and reads the firmware type, which the derived transporters need to scale
    /// their values.
    /// </summary>
    public abstract class AbstractElE4GeneralTransporter<TDriver> where TDriver : IElE4GeneralDeviceDriver
    {
        protected TDriver Driver { get; set; }

        protected byte FirmwareType { get; private set; }

        public bool Connect(IDevicePort port)
        {
            if (!Driver.ConnectLocked(port.Name) || !SendStartMessage())
            {
                return false;
            }

            FirmwareType = GetFirmwareType();
            return true;
        }

        public void Disconnect()
        {
            Driver.DisconnectLocked();
        }

        public bool IsConnected()
        {
            return Driver.IsConnectedLocked();
        }

        public bool Reconnect()
        {
            return Driver.ReconnectLocked();
        }

        /// <summary>
        /// True when the board answers the handshake.
        /// </summary>
        public bool SendStartMessage()
        {
            return SendCommand(GeneralModuleCoreConstants.ElE4Constants.Handshake) != null;
        }

        /// <summary>
        /// Null when the board gives no valid answer.
        /// </summary>
        public string GetElectronicSerialNumber()
        {
            var command = GeneralModuleCoreConstants.ElE4Constants.GetDriverSerialNumber;
            var reply = SendCommand(command);
            return reply == null ? null : Encoding.ASCII.GetString(reply, command.ReplyPrefix.Length, reply.Length - command.ReplyPrefix.Length).TrimEnd('\0');
        }

        /// <summary>
        /// The firmware type byte, 0 when the board gives no valid answer.
        /// </summary>
        protected byte GetFirmwareType()
        {
            var command = GeneralModuleCoreConstants.ElE4Constants.GetFirmwareType;
            var reply = SendCommand(command);
            return reply == null ? (byte)0 : reply[command.ReplyPrefix.Length];
        }

        /// <summary>
        /// The reply, or null when it is missing or does not start with the command's prefix.
        /// </summary>
        private byte[] SendCommand(ElE4CommandType command)
        {
            var reply = Driver.SendCommandWithResponseLocked(command.SendCommandIdentifier, command.ResponseLength);
            var prefix = GeneralModuleCoreConstants.StringToByteArray(command.ReplyPrefix);
            return reply != null && reply.Take(prefix.Length).SequenceEqual(prefix) ? reply : null;
        }
    }
}
