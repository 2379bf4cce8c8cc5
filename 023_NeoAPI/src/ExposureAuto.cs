/*
 * Continuous, not Off, is value 0 and therefore the default.
 */
namespace NeoAPI
{
    public enum ExposureAuto
    {
        Continuous, 
        Off, 
        Once, 
    }
}
