/*
 * Same six names as FocalLengthStatus, but a distinct type needing casts.
 */
namespace NeoAPI
{
    public enum FocusStatus
    {
        Busy, 
        Error, 
        NotConnected, 
        NotInitialized, 
        NotSupported, 
        Ready, 
    }
}
