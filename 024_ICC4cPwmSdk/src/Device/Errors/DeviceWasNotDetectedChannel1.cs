/*
 * Constant error state of Notification severity with code 0x2000 (bit 13), one bit above
 * DeviceNotDetectedChannel1's 0x1000.
 */
using LorsaLix.Dtos;

namespace ICC4cPwmSdk.Device.Errors
{
    public class DeviceWasNotDetectedChannel1 : IDeviceErrorState
    {
        public EDeviceErrorType ErrorType
        {
            get { return EDeviceErrorType.Notification; }
        }

        public int Code
        {
            get { return 0x2000; }
        }
    }
}
