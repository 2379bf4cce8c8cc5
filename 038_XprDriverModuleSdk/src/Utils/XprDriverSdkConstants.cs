/*
 * Holds the development switch read by the controller constructor and fixed EEPROM and register
 * values used by the transporter.
 */
namespace XprDriverModuleSdk.Utils;

public static class XprDriverSdkConstants
{
    public static bool IsDevelopment;
    public const int SerialNumberEepromIndex = 0x1164;
    public const float MirrorEepromUnlockValue = 0.434995f;
    public const float XprGainFactor = 0.93f;
}
