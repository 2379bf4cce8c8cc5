/*
 * Invalid is 0 and the default; Valid is 1.
 */
namespace NeoAPI
{
    public enum PtpSyncMessageIntervalStatus
    {
        Invalid, 
        Valid, 
    }
}
