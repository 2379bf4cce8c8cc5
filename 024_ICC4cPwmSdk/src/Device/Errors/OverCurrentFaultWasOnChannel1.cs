/*
 * Constant Error-severity state with code 0x200000 (bit 21), one bit above the Critical
 * OverCurrentFaultChannel1 code 0x100000.
 */
using LorsaLix.Dtos;

namespace ICC4cPwmSdk.Device.Errors
{
    public class OverCurrentFaultWasOnChannel1 : IDeviceErrorState
    {
        public EDeviceErrorType ErrorType
        {
            get { return EDeviceErrorType.Error; }
        }

        public int Code
        {
            get { return 0x200000; }
        }
    }
}
