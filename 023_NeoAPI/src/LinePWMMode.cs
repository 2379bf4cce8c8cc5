/*
 * FixedFrequency is 0 and the default; Off is 1, OnePulse 2.
 */
namespace NeoAPI
{
    public enum LinePWMMode
    {
        FixedFrequency, 
        Off, 
        OnePulse, 
    }
}
