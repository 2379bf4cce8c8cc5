/*
 * Declares the waveform-mode focal power contract. It combines a grid-plot executor over
 * FocalSystemWaveformModeModel with FocalWaveformDataRow rows and the device-values widget
 * executor. Range minimum, range maximum, period, staircase and waveform type each get a
 * synchronous state setter and an asynchronous device setter that takes real-time and validity
 * flags. Trigger has only a state setter.
 */
using FenbeZa.Mvvm.Models.FocalPower;
using GeneralLensesModule.Dtos;
using GeneralLensesModule.Mvvm.ViewExecutors;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using System.Threading.Tasks;

namespace FenbeZa.Mvvm.ViewExecutors.FocalPower
{
    public interface IFocalSystemWaveformModeViewExecutor : IFocalSystemGridPlotViewExecutor<FocalSystemWaveformModeModel, FocalWaveformDataRow>, IDeviceValuesWidgetViewExecutor<FocalSystemWaveformModeModel>
    {
        Task ChangeRangeMinInDeviceAsync(float rangeMinValue, bool isRealTime, bool isValid);
        void ChangeRangeMinInState(float rangeMinValue);
        Task ChangeRangeMaxInDeviceAsync(float rangeMaxValue, bool isRealTime, bool isValid);
        void ChangeRangeMaxInState(float rangeMaxValue);
        Task ChangePeriodInDeviceAsync(int periodValue, bool isRealTime, bool isValid);
        void ChangePeriodInState(int periodValue);
        void ChangeStaircaseInState(int value);
        Task ChangeStaircaseInDeviceAsync(int value, bool isRealTime, bool isValid);
        /// <summary>
        /// The parameter order puts rangeMax before rangeMin, so callers passing arguments by
        /// position must match it.
        /// </summary>
        Task SetToDevice(float rangeMax, float rangeMin, string selectedWaveform, string selectedTrigger, int period, int staircase);
        void ChangeWaveformTypeInState(string value);
        void ChangeTriggerInState(string value);
        void AddCurrentRowToGrid();
        Task ChangeWaveformTypeInDeviceAsync(string selectedWaveform, bool isRealTime, bool isValid);
        Task ToggleRunning(bool isRunning);
    }
}
