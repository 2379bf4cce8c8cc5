using System.Linq;
using GeneralXprActuatorsModule.Services.EepromDecoders;
using Unity;

namespace GeneralXprActuatorsModule.Services
{
    /// <summary>
    /// Decodes an XPR EEPROM image with the first registered decoder that takes its layout.
    /// </summary>
    public interface IXprEepromValuesDecoderManager
    {
        /// <summary>
        /// Null when no decoder takes the image.
        /// </summary>
        XprEepromStructure DecodeEeprom(byte[] eepromData);
    }

    public class XprEepromValuesDecoderManager : IXprEepromValuesDecoderManager
    {
        [Dependency]
        public IXprEepromStructureDecoder[] Decoders { private get; set; }

        public XprEepromStructure DecodeEeprom(byte[] eepromData) =>
            Decoders.FirstOrDefault(decoder => decoder.IsSupported(eepromData))?.DecodeEeprom(eepromData);
    }
}
