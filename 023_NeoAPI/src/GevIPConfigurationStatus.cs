/*
 * None is value 3, so the default is DHCP, not None.
 */
namespace NeoAPI
{
    public enum GevIPConfigurationStatus
    {
        DHCP, 
        ForceIP, 
        LLA, 
        None, 
        PersistentIP, 
    }
}
