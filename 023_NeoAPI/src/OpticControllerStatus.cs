/*
 * Six members valued 0 to 5; Busy is the default.
 */
namespace NeoAPI
{
    public enum OpticControllerStatus
    {
        Busy, 
        Error, 
        NotConnected, 
        NotInitialized, 
        NotSupported, 
        Ready, 
    }
}
