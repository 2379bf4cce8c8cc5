/*
 * Switches the output stage between real-time and non-real-time entry. The action's flag is stored
 * on the model and copied onto both linear output stages.
 */
using GeneralModuleUi.Redux;
using MrE2Module.Mvvm.Models.OutputStage;
using MrE2Module.Redux.Actions.OutputSignal;
using MrE2ModuleSdk.Device.Systems;

namespace MrE2Module.Redux.Reducers.OutputSignal
{
    public class OutputSignalToggleRealTimeReducer : AbstractWidgetReducer<OutputSignalModel, OutputSignalDeviceSystem, OutputSignalToggleRealTimeAction>
    {
        protected override OutputSignalModel ExecuteReducer(OutputSignalModel newModel, OutputSignalToggleRealTimeAction action)
        {
            newModel.IsRealTime = action.IsRealTime;

            // Unlike the input real-time toggle, this leaves ChangeForbidden untouched, so locks
            // set by the linear-stage reducers remain.
            newModel.LinearOutputStageX.IsRealTimeInputEnabled = action.IsRealTime;
            newModel.LinearOutputStageY.IsRealTimeInputEnabled = action.IsRealTime;

            return newModel;
        }
    }
}
