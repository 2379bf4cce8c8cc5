/*
 * Constant Error-severity state with code 0x8000000 (bit 27), one bit above the Critical
 * I2CCommunicationError code 0x4000000.
 */
using LorsaLix.Dtos;

namespace ICC4cPwmSdk.Device.Errors
{
    public class I2CHadCommunicationError : IDeviceErrorState
    {
        public EDeviceErrorType ErrorType
        {
            get { return EDeviceErrorType.Error; }
        }

        public int Code
        {
            get { return 0x8000000; }
        }
    }
}
