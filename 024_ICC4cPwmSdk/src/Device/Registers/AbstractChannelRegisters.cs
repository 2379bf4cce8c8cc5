/*
 * Base for the per-channel register maps; IsCorrectChannel reports whether a channel equals the
 * subclass's Channel.
 */
using ICC4cPwmSdk.Dtos;

namespace ICC4cPwmSdk.Device.Registers
{
    public abstract class AbstractChannelRegisters
    {
        protected abstract EChannel Channel { get; }
        
        public bool IsCorrectChannel(EChannel channel)
        {
            return channel == Channel;
        }
    }
}
