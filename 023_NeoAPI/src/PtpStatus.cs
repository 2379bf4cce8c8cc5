/*
 * Nine members valued 0 to 8; Disabled is the default.
 */
namespace NeoAPI
{
    public enum PtpStatus
    {
        Disabled, 
        Faulty, 
        Initializing, 
        Listening, 
        Master, 
        Passive, 
        PreMaster, 
        Slave, 
        Uncalibrated, 
    }
}
