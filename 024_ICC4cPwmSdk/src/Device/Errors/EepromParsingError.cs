/*
 * Constant Critical error state with code 0x10000000 (bit 28); EepromParsingErrorOccurred holds
 * the Error-level bit 29 just above.
 */
using LorsaLix.Dtos;

namespace ICC4cPwmSdk.Device.Errors
{
    public class EepromParsingError : IDeviceErrorState
    {
        public EDeviceErrorType ErrorType
        {
            get { return EDeviceErrorType.Critical; }
        }

        public int Code
        {
            get { return 0x10000000; }
        }
    }
}
