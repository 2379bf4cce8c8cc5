/*
 * Three members valued 0 to 2; ExceededToNormal is the default.
 */
namespace NeoAPI
{
    public enum DeviceTemperatureStatusTransitionSelector
    {
        ExceededToNormal, 
        HighToExceeded, 
        NormalToHigh, 
    }
}
