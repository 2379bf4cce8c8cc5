/*
 * Constant Error-severity state with code 0x08 (bit 3), one bit above the Critical
 * DriverOutputFaultConditionChannel1 code 0x04.
 */
using LorsaLix.Dtos;

namespace ICC4cPwmSdk.Device.Errors
{
    public class DriverOutputWasFaultConditionChannel1 : IDeviceErrorState
    {
        public EDeviceErrorType ErrorType
        {
            get { return EDeviceErrorType.Error; }
        }

        public int Code
        {
            get { return 0x08; }
        }
    }
}
