/*
 * Constant Critical error state with code 0x40 (bit 6); the matching Error-severity class
 * DriverOutputWasFaultConditionChannel3 uses 0x80.
 */
using LorsaLix.Dtos;

namespace ICC4cPwmSdk.Device.Errors
{
    public class DriverOutputFaultConditionChannel3 : IDeviceErrorState
    {
        public EDeviceErrorType ErrorType
        {
            get { return EDeviceErrorType.Critical; }
        }

        public int Code
        {
            get { return 0x40; }
        }
    }
}
