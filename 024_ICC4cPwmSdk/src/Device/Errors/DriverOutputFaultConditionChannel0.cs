/*
 * Constant Critical error state with code 0x01 (bit 0); DriverOutputWasFaultConditionChannel0
 * holds the Error-level bit 1.
 */
using LorsaLix.Dtos;

namespace ICC4cPwmSdk.Device.Errors
{
    public class DriverOutputFaultConditionChannel0 : IDeviceErrorState
    {
        public EDeviceErrorType ErrorType
        {
            get { return EDeviceErrorType.Critical; }
        }

        public int Code
        {
            get { return 0x01; }
        }
    }
}
