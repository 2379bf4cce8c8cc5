/*
 * Constant Error-severity state with code 0x2000000 (bit 25), one bit above the Critical
 * OverCurrentFaultChannel3 code 0x1000000.
 */
using LorsaLix.Dtos;

namespace ICC4cPwmSdk.Device.Errors
{
    public class OverCurrentFaultWasOnChannel3 : IDeviceErrorState
    {
        public EDeviceErrorType ErrorType
        {
            get { return EDeviceErrorType.Error; }
        }

        public int Code
        {
            get { return 0x2000000; }
        }
    }
}
