/*
 * Declares the switched mode widget contract, where each value change has a synchronous state
 * method and an asynchronous device method that also carries real-time and validity flags.
 */
using System.Threading.Tasks;
using FenbeZa.Mvvm.Models.FocalPower;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;

namespace FenbeZa.Mvvm.ViewExecutors.FocalPower
{
    public interface IFocalSystemSwitchedModeViewExecutor : IDeviceValuesWidgetViewExecutor<FocalSystemSwitchedModeModel>
    {
        void ChangeValueInState(EFocalPower focalPowerType, float value);
        Task ChangeValueInDeviceAsync(EFocalPower focalPowerType, float value, bool isRealTime, bool isValid);
        Task<float> GetFocalPowerMinimum();
        Task<float> GetFocalPowerMaximum();
        /// <summary>
        /// Takes both the active and the idle focal power in one call.
        /// </summary>
        Task FocalPowerSetToDevice(float activeFocalPower, float idleFocalPower);
        Task TriggerSenseChanged(string value, bool isRealTime);
    }
}
