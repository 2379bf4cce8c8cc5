using LorsaLix.Dtos;

namespace ICC4cPwmSdk.Device.Errors
{
    /// <summary>
    /// Code 0x0A sets two bits at once, unlike the single-bit codes used elsewhere.
    /// </summary>
    public class DeviceNotDetectedChannel0 : IDeviceErrorState
    {
        public EDeviceErrorType ErrorType
        {
            get { return EDeviceErrorType.Notification; }
        }

        public int Code
        {
            get { return 0x0A; }
        }
    }
}
