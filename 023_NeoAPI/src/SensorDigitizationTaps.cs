/*
 * Values come from position: Eight is 0, One 2, Two 5.
 */
namespace NeoAPI
{
    public enum SensorDigitizationTaps
    {
        Eight, 
        Four, 
        One, 
        Ten, 
        Three, 
        Two, 
    }
}
