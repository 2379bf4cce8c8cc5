/*
 * Constant Critical error state with code 0x40000000 (bit 30); SensorWasOutOfRange holds the
 * Error-level top bit 31.
 */
using LorsaLix.Dtos;

namespace ICC4cPwmSdk.Device.Errors
{
    public class SensorOutOfRange : IDeviceErrorState
    {
        public EDeviceErrorType ErrorType
        {
            get { return EDeviceErrorType.Critical; }
        }

        public int Code
        {
            get { return 0x40000000; }
        }
    }
}
