/*
 * Declares the executor contract for a USB/UART input on InputSignalUsbUartModel. Per-axis values
 * are keyed by EUnitType rather than a command enum. Three register writers cover current, optical
 * feedback and angle values.
 */
using System.Threading.Tasks;
using GeneralModuleCore.Dtos;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using MrE2Module.Mvvm.Models.InputSignalStage;
using MrE2ModuleSdk.Dto;

namespace MrE2Module.Mvvm.ViewExecutors.InputSignalStage
{
    /// <summary>
    /// Lists the write destinations: local state only, the device only, or both together.
    /// </summary>
    public enum EWriteTargets
    {
        State,
        Device,
        StateAndDevice
    }

    public interface IInputSignalUsbUartViewExecutor : IDeviceValuesWidgetViewExecutor<InputSignalUsbUartModel>
    {
        Task WriteCurrentRegisters(float value, EAxis axis);
        Task WriteOpticalFeedbackRegisters(float value, EAxis axis);
        Task WriteAngleRegisters(float value, EAxis axis);
        void SelectionChanged(EUnitType selectedOption, EAxis axis);
        void ChangeValueInState(EUnitType unit, EAxis axis, float value);
        /// <summary>
        /// The value is a float here, with no object cast needed, since the unit picks its meaning.
        /// </summary>
        Task ChangeValueInDeviceAsync(EUnitType unit, EAxis axis, float value, bool isRealTime, bool isValid);
        void SetAxis(EAxis axis);
        void NotifyIfWrongControlMode(EUnitType selectedOption);
    }
}
