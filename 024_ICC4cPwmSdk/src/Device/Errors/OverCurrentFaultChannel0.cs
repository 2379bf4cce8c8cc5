/*
 * Constant Critical error state with code 0x40000 (bit 18); OverCurrentFaultWasOnChannel0 holds
 * the Error-level bit 19 just above.
 */
using LorsaLix.Dtos;

namespace ICC4cPwmSdk.Device.Errors
{
    public class OverCurrentFaultChannel0 : IDeviceErrorState
    {
        public EDeviceErrorType ErrorType
        {
            get { return EDeviceErrorType.Critical; }
        }

        public int Code
        {
            get { return 0x40000; }
        }
    }
}
