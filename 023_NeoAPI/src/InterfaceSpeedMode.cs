/*
 * Values come from position, not speed: Ethernet10Gbps is 1, Ethernet1Gbps 2.
 */
namespace NeoAPI
{
    public enum InterfaceSpeedMode
    {
        Ethernet100Mbps, 
        Ethernet10Gbps, 
        Ethernet1Gbps, 
        Ethernet2_5Gbps, 
        Ethernet5Gbps, 
        FullSpeed, 
        HighSpeed, 
        LowSpeed, 
        SuperSpeed, 
    }
}
