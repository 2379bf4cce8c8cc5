/*
 * Constant Critical error state with code 0x1000000 (bit 24); OverCurrentFaultWasOnChannel3 holds
 * the Error-level bit 25 just above.
 */
using LorsaLix.Dtos;

namespace ICC4cPwmSdk.Device.Errors
{
    public class OverCurrentFaultChannel3 : IDeviceErrorState
    {
        public EDeviceErrorType ErrorType
        {
            get { return EDeviceErrorType.Critical; }
        }

        public int Code
        {
            get { return 0x1000000; }
        }
    }
}
