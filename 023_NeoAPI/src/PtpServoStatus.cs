/*
 * DeviceSpecific is 0, so the default is DeviceSpecific, not Unknown.
 */
namespace NeoAPI
{
    public enum PtpServoStatus
    {
        DeviceSpecific, 
        Locked, 
        Unknown, 
    }
}
