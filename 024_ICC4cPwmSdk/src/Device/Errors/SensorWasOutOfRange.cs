/*
 * Constant Error-severity state on bit 31; 0x80000000 exceeds int.MaxValue, so the unchecked cast
 * yields int.MinValue, -2147483648.
 */
using LorsaLix.Dtos;

namespace ICC4cPwmSdk.Device.Errors
{
    public class SensorWasOutOfRange : IDeviceErrorState
    {
        public EDeviceErrorType ErrorType
        {
            get { return EDeviceErrorType.Error; }
        }

        public int Code
        {
            get { return unchecked((int) 0x80000000); }
        }
    }
}
