/*
 * Same member order as SensorDigitizationTaps, so casting the int between them keeps the name.
 */
namespace NeoAPI
{
    public enum SensorTaps
    {
        Eight, 
        Four, 
        One, 
        Ten, 
        Three, 
        Two, 
    }
}
