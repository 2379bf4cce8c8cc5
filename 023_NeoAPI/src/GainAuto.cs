/*
 * Continuous is 0, Off 1, Once 2; Continuous is the default.
 */
namespace NeoAPI
{
    public enum GainAuto
    {
        Continuous, 
        Off, 
        Once, 
    }
}
