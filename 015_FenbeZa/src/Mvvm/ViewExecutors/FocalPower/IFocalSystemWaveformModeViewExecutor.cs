/*
 * Declares the waveform mode widget contract, a grid plot executor with
 * FocalSystemWaveformModeModel as model and FocalWaveformDataRow as row. Range minimum, range
 * maximum, period, staircase and waveform type each have a synchronous state method and an
 * asynchronous device method carrying real-time and validity flags, while the trigger has only a
 * state method.
 */
using System.Threading.Tasks;
using FenbeZa.Dto;
using FenbeZa.Mvvm.Models.FocalPower;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;

namespace FenbeZa.Mvvm.ViewExecutors.FocalPower
{
    public interface IFocalSystemWaveformModeViewExecutor : IFocalSystemGridPlotViewExecutor<FocalSystemWaveformModeModel, FocalWaveformDataRow>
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
        /// Takes all waveform settings together in a single call.
        /// </summary>
        Task SetToDevice(float rangeMax, float rangeMin, string selectedWaveform, string selectedTrigger, int period, int staircase);

        void ChangeWaveformTypeInState(string value);

        void ChangeTriggerInState(string value);

        void AddCurrentRowToGrid();

        Task ChangeWaveformTypeInDeviceAsync(string selectedWaveform, bool isRealTime, bool isValid);

        Task ToggleRunning(bool isRunning);
    }
}
