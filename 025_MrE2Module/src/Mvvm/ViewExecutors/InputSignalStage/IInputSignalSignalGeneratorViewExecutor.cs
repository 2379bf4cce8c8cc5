/*
 * Declares the executor contract for a per-axis signal generator on
 * InputSignalSignalGeneratorModel. Parameter edits are keyed by EInputSignalSignalGenerator and go
 * either to state or to the device. Separate calls switch the axis and the unit and start or stop
 * generation.
 */
using System.Threading.Tasks;
using GeneralModuleCore.Dtos;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using MrE2Module.Mvvm.Models.InputSignalStage;
using MrE2ModuleSdk.Dto;

namespace MrE2Module.Mvvm.ViewExecutors.InputSignalStage
{
    public enum EInputSignalSignalGenerator
    {
        Shape,
        Amplitude,
        Offset,
        PhaseDelay,
        Frequency,
    }

    public interface IInputSignalSignalGeneratorViewExecutor : IDeviceValuesWidgetViewExecutor<InputSignalSignalGeneratorModel>
    {
        /// <summary>
        /// Takes a whole axis model plus the running flag, rather than a single field.
        /// </summary>
        Task SetToDevice(bool isRunning, InputSignalSignalGeneratorAxisModel axisModel);
        Task ChangeValueInDeviceAsync(EInputSignalSignalGenerator command, EAxis axis, object value, bool isRealTime, bool isValid);
        /// <summary>
        /// Unlike the offset-and-scaling counterpart, this state change returns a Task for callers
        /// to await.
        /// </summary>
        Task ChangeValueInState(EInputSignalSignalGenerator command, EAxis axis, object value);
        Task UnitChanged(EUnitType selectedOption, bool isRealTime);
        void SetAxis(EAxis axis);
        Task ToggleRunning(EAxis axis, bool isRunning, bool isRealTimeInputEnabled);
        void NotifyIfWrongControlMode(EUnitType selectedOption);
    }
}
