using LorsaLix.Device;

namespace GeneralModuleCore.Device
{
    /// <summary>
    /// Connection handling shared by the specific controllers: everything goes to _transporter,
    /// which the derived constructor sets.
    /// </summary>
    public abstract class AbstractDeviceController<TTransporter> where TTransporter : IDeviceTransporter
    {
        protected TTransporter _transporter;

        /// <summary>
        /// Puts the device back into its idle state before the port is closed.
        /// </summary>
        public virtual void CleanUpDevice()
        {
        }

        public void Disconnect(bool cleanUp = true)
        {
            if (cleanUp)
            {
                CleanUpDevice();
            }

            _transporter.Disconnect();
        }

        public bool IsConnected()
        {
            return _transporter.IsConnected();
        }

        public bool Reconnect()
        {
            return _transporter.Reconnect();
        }
    }
}
