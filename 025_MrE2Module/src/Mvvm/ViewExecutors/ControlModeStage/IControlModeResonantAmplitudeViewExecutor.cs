/*
 * Periodically updated resonant-amplitude widget contract. It writes the enable flag and desired
 * mechanical amplitude with a validity flag, reads values back from the device, switches enabled
 * state, and edits the desired amplitude in state.
 */
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using MrE2Module.Mvvm.Models.ControlModeStage;
using MrE2ModuleSdk.Dto;
using System.Threading.Tasks;

namespace MrE2Module.Mvvm.ViewExecutors.ControlModeStage
{
    public interface IControlModeResonantAmplitudeViewExecutor : IPeriodicModelUpdateWidgetViewExecutor<ControlModeResonantAmplitudeModel>
    {
        Task SetValues(bool isEnabled, float desiredMechanicalAmplitude, bool isValid);
        Task GetValuesFromDevice();
        void SetAxis(EAxis axis);
        void SetEnabled(bool value);
        /// <summary>
        /// Takes its own axis argument instead of relying on the axis chosen through SetAxis.
        /// </summary>
        void ChangeDesiredAmplitudeValueInState(EAxis axis, float value);
        void SetDisabled();
    }
}
