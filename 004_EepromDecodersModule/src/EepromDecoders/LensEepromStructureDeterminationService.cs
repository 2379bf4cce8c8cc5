/*
 * Reports a lens EEPROM's maximum byte count as one shared default size for every lens type.
 */
using EepromDecodersModule.Resources;

namespace EepromDecodersModule.EepromDecoders
{
    public class LensEepromStructureDeterminationService : ILensEepromStructureDeterminationService
    {
        public int GetMaximumNumberOfBytesInEeprom(string lensType)
        {
            // The lensType argument is ignored, so null, empty or unknown types also get this
            // default.
            return EepromDecodersConstants.DefaultEepromSize;
        }
    }
}
