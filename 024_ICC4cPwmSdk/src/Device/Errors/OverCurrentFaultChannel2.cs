/*
 * Constant Critical error state with code 0x400000 (bit 22); OverCurrentFaultWasOnChannel2 holds
 * the Error-level bit 23 just above.
 */
using LorsaLix.Dtos;

namespace ICC4cPwmSdk.Device.Errors
{
    public class OverCurrentFaultChannel2 : IDeviceErrorState
    {
        public EDeviceErrorType ErrorType
        {
            get { return EDeviceErrorType.Critical; }
        }

        public int Code
        {
            get { return 0x400000; }
        }
    }
}
