/*
 * Add is 0 and the default; Sub is 1.
 */
namespace NeoAPI
{
    public enum PtpClockOffsetMode
    {
        Add, 
        Sub, 
    }
}
