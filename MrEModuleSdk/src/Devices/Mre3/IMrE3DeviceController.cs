using MrEModuleSdk.Devices.Mre2;
using MrEModuleSdk.Dto;

namespace MrEModuleSdk.Devices.Mre3
{
    /// <summary>
    /// An MR-E-3 board: besides the MR-E members, the angle PID's derivative filter and the board's operation mode.
    /// </summary>
    public interface IMrE3DeviceController : IMrEDeviceController
    {
        void WriteControlModeAnglePidCutOffFrequency(EAxis axis, float frequency);
        void SwitchControlModeAnglePidDerivativeTermFilter(EAxis axis, bool enabled);
        void SetOperationMode(EOperationMode operationMode);
    }
}
