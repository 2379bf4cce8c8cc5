/*
 * Constant Error-severity state with code 0x02 (bit 1), one bit above the Critical
 * DriverOutputFaultConditionChannel0 code 0x01.
 */
using LorsaLix.Dtos;

namespace ICC4cPwmSdk.Device.Errors
{
    public class DriverOutputWasFaultConditionChannel0 : IDeviceErrorState
    {
        public EDeviceErrorType ErrorType
        {
            get { return EDeviceErrorType.Error; }
        }

        public int Code
        {
            get { return 0x02; }
        }
    }
}
