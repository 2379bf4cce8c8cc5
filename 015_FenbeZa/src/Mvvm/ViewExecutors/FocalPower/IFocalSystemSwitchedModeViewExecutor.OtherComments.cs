/*
 * Declares the switched-mode focal power widget contract over FocalSystemSwitchedModeModel,
 * inheriting the device-values widget executor. The state update is synchronous, while device
 * writes, minimum and maximum queries and trigger changes return tasks.
 */
using FenbeZa.Mvvm.Models.FocalPower;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using System.Threading.Tasks;

namespace FenbeZa.Mvvm.ViewExecutors.FocalPower
{
    public interface IFocalSystemSwitchedModeViewExecutor : IDeviceValuesWidgetViewExecutor<FocalSystemSwitchedModeModel>
    {
        void ChangeValueInState(EFocalPower focalPowerType, float value);
        /// <summary>
        /// Unlike the state variant, this takes a real-time flag and a validity flag along with the
        /// value.
        /// </summary>
        Task ChangeValueInDeviceAsync(EFocalPower focalPowerType, float value, bool isRealTime, bool isValid);
        Task<float> GetFocalPowerMinimum();
        Task<float> GetFocalPowerMaximum();
        Task FocalPowerSetToDevice(float activeFocalPower, float idleFocalPower);
        Task TriggerSenseChanged(string value, bool isRealTime);
    }
}
