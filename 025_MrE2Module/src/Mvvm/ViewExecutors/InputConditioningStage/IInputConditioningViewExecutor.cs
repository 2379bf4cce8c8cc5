/*
 * Input conditioning widget contract. SelectionChanged receives the selected mode as a plain
 * string for one axis, and ToggleRealTime turns real-time mode on or off.
 */
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using MrE2Module.Mvvm.Models.InputConditioningStage;
using MrE2ModuleSdk.Dto;

namespace MrE2Module.Mvvm.ViewExecutors.InputConditioningStage
{
    public interface IInputConditioningViewExecutor : IWidgetViewExecutor<InputConditioningModel>
    {
        void SelectionChanged(string selectedMode, EAxis axis);
        void ToggleRealTime(bool isRealTime);
    }
}
