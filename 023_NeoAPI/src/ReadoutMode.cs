/*
 * Overlapped is 0 and the default; Sequential is 1.
 */
namespace NeoAPI
{
    public enum ReadoutMode
    {
        Overlapped, 
        Sequential, 
    }
}
