/*
 * Add is 0 and the default; Sub is 1, as in PtpClockOffsetMode.
 */
namespace NeoAPI
{
    public enum PtpDriftOffsetMode
    {
        Add, 
        Sub, 
    }
}
