/*
 * Chooses whether a channel runs in current mode or focal power mode.
 */
namespace ICC4cPwmSdk.Dtos
{
    public enum EIcc4cControlModeSystems
    {
        CurrentMode = 0,
        FocalPowerMode = 1,
    }
}
