/*
 * Off is the last member, 5; Gain12_0dB is 0 and the default.
 */
namespace NeoAPI
{
    public enum HDRGainRatioSelector
    {
        Gain12_0dB, 
        Gain2_5dB, 
        Gain3_5dB, 
        Gain6_0dB, 
        Gain9_5dB, 
        Off, 
    }
}
