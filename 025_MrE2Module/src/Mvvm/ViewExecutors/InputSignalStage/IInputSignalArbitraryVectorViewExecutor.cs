/*
 * Arbitrary-vector input widget contract, per axis. Run state and sample frequency are pushed to
 * the device together or edited separately in state or on the device. The minimum and maximum
 * sample frequencies are read from the device. Unit selection and wrong-control-mode notices use
 * EUnitType.
 */
using System.Threading.Tasks;
using GeneralModuleCore.Dtos;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using MrE2Module.Mvvm.Models.InputSignalStage;
using MrE2ModuleSdk.Dto;

namespace MrE2Module.Mvvm.ViewExecutors.InputSignalStage
{
    public interface IInputSignalArbitraryVectorViewExecutor : IDeviceValuesWidgetViewExecutor<InputSignalArbitraryVectorModel>
    {
        Task SetToDevice(EAxis axis, bool running, float sampleFrequency);
        void ToggleEditVisibility(EAxis axis);
        /// <summary>
        /// Carries real-time and validity flags alongside the new frequency, while
        /// ChangeSampleFrequencyState changes only local state.
        /// </summary>
        Task ChangeSampleFrequencyDevice(EAxis axis, float value, bool isRealTime, bool isValid);
        void ChangeSampleFrequencyState(EAxis axis, float value);
        Task ToggleRunning(EAxis axis, bool isRunning, bool isRealTime);
        void SetAxis(EAxis axis);
        /// <summary>
        /// Both bound queries are asynchronous device reads that return one float for the given
        /// axis.
        /// </summary>
        Task<float> GetMinimalSampleFrequencyFromDevice(EAxis axis);
        Task<float> GetMaximalSampleFrequencyFromDevice(EAxis axis);
        Task UnitChanged(EUnitType selectedOption, bool isRealTimeInputEnabled);
        Task NotifyIfWrongControlMode(EUnitType selectedOption);
    }
}
