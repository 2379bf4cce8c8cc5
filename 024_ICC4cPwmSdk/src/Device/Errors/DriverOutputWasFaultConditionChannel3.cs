/*
 * Constant Error-severity state with code 0x80 (bit 7), one bit above the Critical
 * DriverOutputFaultConditionChannel3 code 0x40.
 */
using LorsaLix.Dtos;

namespace ICC4cPwmSdk.Device.Errors
{
    public class DriverOutputWasFaultConditionChannel3 : IDeviceErrorState
    {
        public EDeviceErrorType ErrorType
        {
            get { return EDeviceErrorType.Error; }
        }

        public int Code
        {
            get { return 0x80; }
        }
    }
}
