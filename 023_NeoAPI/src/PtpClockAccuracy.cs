/*
 * Values come from position, not from the spans in the names: Within100ns is 5, Within1us 12,
 * Within25ns 17, so comparing the ints does not rank them.
 */
namespace NeoAPI
{
    public enum PtpClockAccuracy
    {
        AlternatePTPProfile, 
        GreaterThan10s, 
        Reserved, 
        Unknown, 
        Within100ms, 
        Within100ns, 
        Within100us, 
        Within10ms, 
        Within10s, 
        Within10us, 
        Within1ms, 
        Within1s, 
        Within1us, 
        Within250ms, 
        Within250ns, 
        Within250us, 
        Within25ms, 
        Within25ns, 
        Within25us, 
        Within2p5ms, 
        Within2p5us, 
    }
}
