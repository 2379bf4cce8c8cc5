/*
 * Constant Critical error state with code 0x10 (bit 4); the matching Error-severity class
 * DriverOutputWasFaultConditionChannel2 uses 0x20.
 */
using LorsaLix.Dtos;

namespace ICC4cPwmSdk.Device.Errors
{
    public class DriverOutputFaultConditionChannel2 : IDeviceErrorState
    {
        public EDeviceErrorType ErrorType
        {
            get { return EDeviceErrorType.Critical; }
        }

        public int Code
        {
            get { return 0x10; }
        }
    }
}
