using LorsaLix.Dtos;

namespace ZalvaNex.Device.Errors;

/// <summary>
/// Reported by the transporter when the driver no longer answers.
/// </summary>
public class DeviceIsDisconnected : IDeviceErrorState
{
    public EDeviceErrorType ErrorType => EDeviceErrorType.Disconnect;

    public int Code => 1;
}
