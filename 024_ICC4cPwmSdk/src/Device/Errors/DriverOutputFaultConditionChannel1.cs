/*
 * Constant Critical error state with code 0x04 (bit 2); the matching Error-severity class
 * DriverOutputWasFaultConditionChannel1 uses 0x08.
 */
using LorsaLix.Dtos;

namespace ICC4cPwmSdk.Device.Errors
{
    public class DriverOutputFaultConditionChannel1 : IDeviceErrorState
    {
        public EDeviceErrorType ErrorType
        {
            get { return EDeviceErrorType.Critical; }
        }

        public int Code
        {
            get { return 0x04; }
        }
    }
}
