/*
 * Constant Error-severity state with code 0x20 (bit 5), one bit above the Critical
 * DriverOutputFaultConditionChannel2 code 0x10.
 */
using LorsaLix.Dtos;

namespace ICC4cPwmSdk.Device.Errors
{
    public class DriverOutputWasFaultConditionChannel2 : IDeviceErrorState
    {
        public EDeviceErrorType ErrorType
        {
            get { return EDeviceErrorType.Error; }
        }

        public int Code
        {
            get { return 0x20; }
        }
    }
}
