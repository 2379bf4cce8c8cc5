using LorsaLix.Device;
using MrEModuleSdk.Dto;

namespace MrEModuleSdk.Devices.Mre2
{
    /// <summary>
    /// An MR-E mirror driver board: its product serial number and the per-axis settings that steer the mirror by angle.
    /// </summary>
    public interface IMrEDeviceController : ISpecificDeviceController
    {
        string GetProductSerialNumber();
        void ChangeActiveInputStageSystem(EAxis axis, EmrEInputStageSystems inputStageSystem);
        void ChangeActiveControlModeStageSystem(EMrEControlModeSystems controlModeSystem, EAxis axis);
        void WriteInputSignalAngle(EAxis axis, float value);
        void WriteControlModeAnglePidPGain(EAxis axis, float pGain);
        void WriteControlModeAnglePidIGain(EAxis axis, float iGain);
        void WriteControlModeAnglePidDGain(EAxis axis, float dGain);
    }
}
