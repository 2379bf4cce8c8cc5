/*
 * Connect opens the port, switches the board into pro mode and reads the serial number and
 * firmware id. It then returns the board to simple mode and looks the id up in a fixed table. A
 * match sets ElectronicsType from the table's type name plus a product name derived from the id
 * and, for one id, the serial number. Disconnect clears ElectronicsType again.
 */
using System.Collections.Generic;
using GeneralModuleCore.Device.Gardasoft;
using GeneralModuleCore.Usb;
using LorsaLix.Device;
using Unity;
using LorsaLix.Dtos;


namespace EvmeVo.Device.Zendalin
{
    /// <summary>
    /// Identifies a Zendalin board from its firmware id and serial number, switching it into pro
    /// mode to read them.
    /// </summary>
    public class InitializationZendalinController : IInitializationZendalinDeviceController
    {
        [Dependency]
        public IInitializationZendalinTransporter InitializationZendalinTransporter { private get; set; }

        /// <summary>
        /// Several firmware ids map to the same type name; the product name chosen in Connect tells
        /// them apart.
        /// </summary>
        private static readonly Dictionary<int, string> ZendalinElectronicTypeList = new Dictionary<int, string>
        {
            { 13816100, "MR-E-2" },
            { 14352500, "ICC-4C" },
            { 14594400, "ICC-4C" },
            { 18012600, "ICC-4C" },
            { 14099700, "XPR-Driver" }
        };

        public ElectronicProperties ElectronicsType { get; private set; }

        public bool Connect(IDevicePort port)
        {
            if(!InitializationZendalinTransporter.Connect(port))
                return false;
            
                InitializationZendalinTransporter.ChangeModeToPro();
            var sn = InitializationZendalinTransporter.GetElectronicSerialNumber();

            // Without a serial, the board is put back into simple mode and disconnected before
            // Connect fails.
            if (sn == null)
            {
                    CleanUpDevice();
                    InitializationZendalinTransporter.Disconnect();
                return false;
            }

            // The id is read while still in pro mode; afterwards every path continues in simple
            // mode.
            var firmwareId = InitializationZendalinTransporter.GetBoardFirmwareId();
            InitializationZendalinTransporter.ChangeModeToSimple();

            // An unknown id fails without disconnecting; the interceptor's probe disconnects
            // afterwards.
            if (ZendalinElectronicTypeList.ContainsKey(firmwareId))
            {
                // For example, 18012600 gives ICC-4C with product ICC-1C, and 14594400 gives
                // ICC-4C with ECC-1C. 14352500 gives ECC-1C only for serials starting CDAE. Every
                // other id gets no product name.
                var productName = IsIcc1CDriver(firmwareId) ? "ICC-1C" : IsEcc1CDriver(firmwareId, electronicSerialNumber: sn) ? "ECC-1C" : null;
                var electronicType = new LorsaLix.Dtos.ElectronicType(ZendalinElectronicTypeList[firmwareId], productName);
                // A serial made of eight NUL characters is stored as NoSerialNumber.
                ElectronicsType = new ElectronicProperties(electronicType, sn == "\0\0\0\0\0\0\0\0" ? "NoSerialNumber" : sn);
            }
            else
            {
                return false;
            }

            return true;
        }

        private static bool IsEcc1CDriver(int firmwareId, string electronicSerialNumber)
        {
            // && binds tighter than ||, so 14594400 matches for any serial and the CDAE test
            // applies only to 14352500.
            return firmwareId.Equals(14594400) || firmwareId.Equals(14352500) && electronicSerialNumber.StartsWith("CDAE");
        }

        private static bool IsIcc1CDriver(int firmwareId)
        {
            return firmwareId.Equals(18012600);
        }

        public void Disconnect(bool cleanUp)
        {
            if (cleanUp)
                CleanUpDevice();

            InitializationZendalinTransporter.Disconnect();
            // Clearing ElectronicsType means it only describes a board that Connect has identified
            // since the last disconnect.
            ElectronicsType = null;
        }

        public bool IsConnected()
        {
            return InitializationZendalinTransporter.IsConnected();
        }

        public bool Reconnect()
        {
            return InitializationZendalinTransporter.Reconnect();
        }

        public void CleanUpDevice()
        {
            // Cleanup means returning the board to simple mode.
            InitializationZendalinTransporter.ChangeModeToSimple();
        }
    }
}
