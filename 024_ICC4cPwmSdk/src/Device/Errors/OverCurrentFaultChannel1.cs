/*
 * Constant Critical error state with code 0x100000 (bit 20); OverCurrentFaultWasOnChannel1 holds
 * the Error-level bit 21 just above.
 */
using LorsaLix.Dtos;

namespace ICC4cPwmSdk.Device.Errors
{
    public class OverCurrentFaultChannel1 : IDeviceErrorState
    {
        public EDeviceErrorType ErrorType
        {
            get { return EDeviceErrorType.Critical; }
        }

        public int Code
        {
            get { return 0x100000; }
        }
    }
}
