/*
 * Control mode widget contract: SelectedModeChanged reacts to a mode chosen for an axis, and
 * ChangeControlModeRegister writes a mode for an axis asynchronously. IsResonantAmplitudeAvailable
 * answers synchronously whether that mode may be offered.
 */
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using MrE2Module.Mvvm.Models.ControlModeStage;
using MrE2ModuleSdk.Dto;
using System.Threading.Tasks;

namespace MrE2Module.Mvvm.ViewExecutors.ControlModeStage
{
    public interface IControlModeViewExecutor : IDeviceValuesWidgetViewExecutor<ControlModeModel>
    {
        void SelectedModeChanged(EMrE2ControlModeSystems systemX, EAxis axis);
        Task ChangeControlModeRegister(EMrE2ControlModeSystems system, EAxis axis);
        bool IsResonantAmplitudeAvailable();
    }
}
