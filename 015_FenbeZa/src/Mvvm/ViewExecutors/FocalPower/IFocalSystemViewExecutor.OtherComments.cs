/*
 * Declares the main focal system widget contract over FocalSystemModel. Only reading values from
 * the device is asynchronous here, and the minimum and maximum queries return floats directly,
 * unlike the task-returning versions in the switched-mode contract.
 */
using FenbeZa.Mvvm.Models.FocalPower;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using System.Threading.Tasks;

namespace FenbeZa.Mvvm.ViewExecutors.FocalPower
{
    public interface IFocalSystemViewExecutor : IWidgetViewExecutor<FocalSystemModel>
    {
        void ToggleRealTime(bool value);
        void OperationModeChanged(string value);
        Task GetValuesFromDevice();
        void CheckLensConfigured();
        float GetFocalPowerMinimum();
        float GetFocalPowerMaximum();
        void SetNoEepromConfiguration(float minimumCurrentValue, float maximumCurrentValue, float activeFocalPower, float idleFocalPower);
    }
}
