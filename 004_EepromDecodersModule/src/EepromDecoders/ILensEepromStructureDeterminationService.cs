/*
 * Defines a lookup of how many bytes a lens EEPROM holds, by lens type.
 */
namespace EepromDecodersModule.EepromDecoders
{
    public interface ILensEepromStructureDeterminationService
    {
        int GetMaximumNumberOfBytesInEeprom(string lensType);
    }
}
