using GeneralModuleUi.Services;
using LorsaLix.Device;

namespace GeneralXprActuatorsModule.Services
{
    /// <summary>
    /// EEPROM structure manager of the XPR driver. The XPR EEPROM layout (read by the V14 structure decoders) is not
    /// part of this repository, so no image is turned into a structure and no CRC can be verified.
    /// </summary>
    public class XprDriverEepromStructureManager : IEepromStructureManager
    {
        public IEepromStructure InitializeStructure(byte[] eepromData)
        {
            return null;
        }

        /// <summary>
        /// The XPR driver's EEPROM widget writes no CRC either.
        /// </summary>
        public void UpdateEepromCrc(ISpecificDeviceController controller, IEepromStructure eepromStructure)
        {
        }

        public bool CheckEepromCrc(IEepromStructure eepromStructure)
        {
            return false;
        }
    }
}
