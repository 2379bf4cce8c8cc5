/*
 * Off is 3; the default is ActiveNoiseReduction, value 0.
 */
namespace NeoAPI
{
    public enum SharpeningMode
    {
        ActiveNoiseReduction, 
        AdaptiveSharpening, 
        GlobalSharpening, 
        Off, 
    }
}
