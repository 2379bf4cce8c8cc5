using LorsaLix.Device;

namespace GeneralModuleCore.Device.Gardasoft
{
    /// <summary>
    /// Connection and identification of a text-protocol lens driver ("VERSION" and "SERIALNUMBER"
    /// are answered with one line each).
    /// </summary>
    public abstract class AbstractGardasoftGeneralTransporter<TDriver> where TDriver : IGardasoftGeneralDeviceDriver
    {
        protected TDriver Driver { get; set; }

        public bool Connect(IDevicePort port)
        {
            return Driver.ConnectLocked(port.Name);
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
        /// Null when the device gives no answer.
        /// </summary>
        public string GetFirmwareVersion()
        {
            return Driver.SendCommandWithResponseLocked("VERSION");
        }

        public string GetElectronicSerialNumber()
        {
            return Driver.SendCommandWithResponseLocked("SERIALNUMBER");
        }
    }
}
