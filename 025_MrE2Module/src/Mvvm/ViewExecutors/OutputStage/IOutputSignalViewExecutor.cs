/*
 * Lets the output-signal view toggle real-time mode and report a newly selected output signal,
 * given as a string, for an axis.
 */
using MrE2ModuleSdk.Dto;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using MrE2Module.Mvvm.Models.OutputStage;

namespace MrE2Module.Mvvm.ViewExecutors.OutputStage
{
    public interface IOutputSignalViewExecutor :
        IWidgetViewExecutor<OutputSignalModel>
    {
        void ToggleRealTime(bool isRealTime);

        void SelectionChanged(string selectedOutputSignal, EAxis axis);
    }
}
