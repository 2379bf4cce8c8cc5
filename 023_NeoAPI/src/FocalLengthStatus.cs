/*
 * Six members valued 0 to 5; Busy is the default, Ready is 5.
 */
namespace NeoAPI
{
    public enum FocalLengthStatus
    {
        Busy, 
        Error, 
        NotConnected, 
        NotInitialized, 
        NotSupported, 
        Ready, 
    }
}
