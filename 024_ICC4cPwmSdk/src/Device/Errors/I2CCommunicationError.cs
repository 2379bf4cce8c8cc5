/*
 * Constant Critical error state with code 0x4000000 (bit 26); I2CHadCommunicationError holds the
 * Error-level bit 27 just above.
 */
using LorsaLix.Dtos;

namespace ICC4cPwmSdk.Device.Errors
{
    public class I2CCommunicationError : IDeviceErrorState
    {
        public EDeviceErrorType ErrorType
        {
            get { return EDeviceErrorType.Critical; }
        }

        public int Code
        {
            get { return 0x4000000; }
        }
    }
}
