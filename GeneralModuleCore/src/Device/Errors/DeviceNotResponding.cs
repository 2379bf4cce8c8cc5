using LorsaLix.Dtos;

namespace GeneralModuleCore.Device.Errors
{
    /// <summary>
    /// Reported when the device gives no valid answer to its status query; the code carries no flag
    /// bit, unlike the device's own error codes.
    /// </summary>
    public class DeviceNotResponding : IDeviceErrorState
    {
        public EDeviceErrorType ErrorType => EDeviceErrorType.Fail;

        public int Code => 0;
    }
}
