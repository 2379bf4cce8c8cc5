/*
 * Auto is 0 and the default; Slave is 1.
 */
namespace NeoAPI
{
    public enum PtpMode
    {
        Auto, 
        Slave, 
    }
}
