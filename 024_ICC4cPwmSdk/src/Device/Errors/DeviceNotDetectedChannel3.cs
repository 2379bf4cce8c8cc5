/*
 * Constant error state of Notification severity with code 0x10000 (bit 16); each channel's pair
 * advances two bits.
 */
using LorsaLix.Dtos;

namespace ICC4cPwmSdk.Device.Errors
{
    public class DeviceNotDetectedChannel3 : IDeviceErrorState
    {
        public EDeviceErrorType ErrorType
        {
            get { return EDeviceErrorType.Notification; }
        }

        public int Code
        {
            get { return 0x10000; }
        }
    }
}
