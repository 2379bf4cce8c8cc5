using System;
using GeneralModuleCore.Services;
using GeneralModuleUi.Services;
using GeneralXprActuatorsModule.Services.EepromDecoders;
using LorsaLix.Device;
using Unity;

namespace GeneralXprActuatorsModule.Services
{
    /// <summary>
    /// EEPROM structure manager of the XPR driver: decodes the image through the XPR decoders and checks its two CRCs
    /// (the CRC-8 of the version bytes and the CRC-16 of the data, see XprEepromStructureDecodersV14).
    /// </summary>
    public class XprDriverEepromStructureManager : IEepromStructureManager
    {
        private readonly ICrcCcittManager _crcCcittManager = new CrcCcittManager();

        [Dependency]
        public IXprEepromValuesDecoderManager DecoderManager { private get; set; }

        public IEepromStructure InitializeStructure(byte[] eepromData)
        {
            return DecoderManager.DecodeEeprom(eepromData);
        }

        /// <summary>
        /// The XPR driver's EEPROM widget writes no CRC either.
        /// </summary>
        public void UpdateEepromCrc(ISpecificDeviceController controller, IEepromStructure eepromStructure)
        {
        }

        public bool CheckEepromCrc(IEepromStructure eepromStructure)
        {
            var image = (eepromStructure as XprEepromStructure)?.Image;
            if (image == null)
                return false;
            var data = image.AsSpan(XprEepromStructureDecodersV14.HeaderLength,
                XprEepromStructureDecodersV14.VelrolioDataIndex - XprEepromStructureDecodersV14.HeaderLength).ToArray();
            return _crcCcittManager.CrcCcitt8Bit(image[1..3]) == image[0] &&
                   _crcCcittManager.CrcCcitt16Bit(data) == (image[3] << 8 | image[4]);
        }
    }
}
