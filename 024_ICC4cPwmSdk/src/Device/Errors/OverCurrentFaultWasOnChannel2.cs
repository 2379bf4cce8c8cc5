/*
 * Constant Error-severity state with code 0x800000 (bit 23), one bit above the Critical
 * OverCurrentFaultChannel2 code 0x400000.
 */
using LorsaLix.Dtos;

namespace ICC4cPwmSdk.Device.Errors
{
    public class OverCurrentFaultWasOnChannel2 : IDeviceErrorState
    {
        public EDeviceErrorType ErrorType
        {
            get { return EDeviceErrorType.Error; }
        }

        public int Code
        {
            get { return 0x800000; }
        }
    }
}
