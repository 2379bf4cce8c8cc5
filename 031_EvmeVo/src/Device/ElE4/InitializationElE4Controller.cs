/*
 * Identifies an ElE4 device on a port through the injected transporter. Only when both the
 * connection and the start message succeed does Connect read the serial number and publish
 * ElectronicsType. After a failure or a disconnect, ElectronicsType keeps its previous value.
 */
using LorsaLix.Device;
using Unity;
using LorsaLix.Dtos;

namespace EvmeVo.Device.ElE4
{
    public class InitializationElE4Controller : IInitializationElE4Controller
    {
        /// <summary>
        /// Unity sets this through property injection; the private getter means outside code can
        /// only assign it.
        /// </summary>
        [Dependency]
        public IInitializationElE4Transporter Transporter { private get; set; }

        public ElectronicProperties ElectronicsType { get; private set; }

        public bool Connect(IDevicePort port)
        {
            // A failed connect or start message returns false without disconnecting; the
            // interceptor's probe disconnects afterwards.
            if (!Transporter.Connect(port)) return false;

            if (!Transporter.SendStartMessage()) return false;

            var sn = Transporter.GetElectronicSerialNumber();
            // The type name is fixed and no product name is set; a null serial is stored as
            // NoSerialNumber.
            ElectronicsType = new ElectronicProperties(new ElectronicType("ElE4Driver", null),
                sn ?? "NoSerialNumber");
            return true;
        }

        public void Disconnect(bool cleanUp)
        {
            if (cleanUp)
                CleanUpDevice();

            Transporter.Disconnect();
        }

        public bool IsConnected()
        {
            return Transporter.IsConnected();
        }

        public bool Reconnect()
        {
            return Transporter.Reconnect();
        }

        public void CleanUpDevice()
        {
        }
    }
}
