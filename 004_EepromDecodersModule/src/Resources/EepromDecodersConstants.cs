/*
 * Holds two default EEPROM sizes; the V6S4 one is twice the general one.
 */
namespace EepromDecodersModule.Resources;

public static class EepromDecodersConstants
{
    public const int DefaultEepromSize = 256;
    public const int DefaultEepromSizeV6S4 = 512;
    
}
