/*
 * Constant Error-severity state with code 0x20000000 (bit 29), one bit above the Critical
 * EepromParsingError code 0x10000000.
 */
using LorsaLix.Dtos;

namespace ICC4cPwmSdk.Device.Errors
{
    public class EepromParsingErrorOccurred : IDeviceErrorState
    {
        public EDeviceErrorType ErrorType
        {
            get { return EDeviceErrorType.Error; }
        }

        public int Code
        {
            get { return 0x20000000; }
        }
    }
}
