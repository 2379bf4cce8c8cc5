/*
 * Four members valued 0 to 3 by position; Peripheral is the default.
 */
namespace NeoAPI
{
    public enum DeviceType
    {
        Peripheral, 
        Receiver, 
        Transceiver, 
        Transmitter, 
    }
}
