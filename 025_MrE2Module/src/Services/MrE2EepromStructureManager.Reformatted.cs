/*
 * Builds EEPROM structures only from images of at least 1024 bytes. It checks a structure by
 * recomputing an 8-bit CRC-CCITT over the two version bytes and a 16-bit one over the data block.
 * It writes freshly computed CRCs to the device's mirror EEPROM at offsets 0 and 3.
 */
using System;

using GeneralModuleCore.Services;

using GeneralModuleUi.Services;

using MrE2ModuleSdk.Device;

using LorsaLix;
using LorsaLix.Device;

namespace MrE2Module.Services
{
    public class MrE2EepromStructureManager : IEepromStructureManager
    {
        private readonly ICrcCcittManager _crcCcittManager = new CrcCcittManager();

        public IEepromStructure InitializeStructure(Byte[] eepromData)
        {
            if (eepromData.Length < 1024)
            {
                return null;
            }

            return new MrE2EepromStructure(eepromData);
        }

        public void UpdateEepromCrc(ISpecificDeviceController controller, IEepromStructure eepromStructure)
        {
            // Arguments are cast to the concrete MrE2 types, so other implementations throw
            // InvalidCastException; the passed structure's own VersionCrc and DataCrc properties
            // are not updated here.
            var versionCrc = _crcCcittManager.CrcCcitt8Bit(((MrE2EepromStructure)eepromStructure).Versions);

            ((IMrE2ForMr15Dash30DeviceController)controller).SetMirrorEepromBytes(0, new[] { versionCrc });

            var dataCrc = BitConverter.GetBytes(_crcCcittManager.CrcCcitt16Bit(((MrE2EepromStructure)eepromStructure).Data));

            LorsaLixConstants.ReverseArray(dataCrc);

            ((IMrE2ForMr15Dash30DeviceController)controller).SetMirrorEepromBytes(3, dataCrc);
        }

        public Boolean CheckEepromCrc(IEepromStructure eepromStructure)
        {
            // A null structure, which InitializeStructure returns for short images, counts as a
            // failed check.
            if (eepromStructure == null)
                return false;

            var versionCrc = _crcCcittManager.CrcCcitt8Bit(((MrE2EepromStructure)eepromStructure).Versions);
            var dataCrc = _crcCcittManager.CrcCcitt16Bit(((MrE2EepromStructure)eepromStructure).Data);

            return versionCrc == ((MrE2EepromStructure)eepromStructure).VersionCrc && dataCrc == ((MrE2EepromStructure)eepromStructure).DataCrc;
        }
    }
}
