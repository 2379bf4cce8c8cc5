/*
 * Constant Error-severity state with code 0x80000 (bit 19), one bit above the Critical
 * OverCurrentFaultChannel0 code 0x40000.
 */
using LorsaLix.Dtos;

namespace ICC4cPwmSdk.Device.Errors
{
    public class OverCurrentFaultWasOnChannel0 : IDeviceErrorState
    {
        public EDeviceErrorType ErrorType
        {
            get { return EDeviceErrorType.Error; }
        }

        public int Code
        {
            get { return 0x80000; }
        }
    }
}
