/*
 * Position puts Bpp8 last at 2; Bpp10 is 0 and the default.
 */
namespace NeoAPI
{
    public enum SensorADDigitization
    {
        Bpp10, 
        Bpp12, 
        Bpp8, 
    }
}
