/*
 * Records which output signal is selected for one axis by storing the action's signal in the X or
 * the Y slot of the output model. The stage lock flags are left as they were.
 */
using GeneralModuleUi.Redux;
using MrE2Module.Mvvm.Models.OutputStage;
using MrE2Module.Redux.Actions.OutputSignal;
using MrE2ModuleSdk.Device.Systems;
using MrE2ModuleSdk.Dto;
using Redux;

namespace MrE2Module.Redux.Reducers.OutputSignal
{
    public class OutputSignalSelectedSignalChangedReducer : AbstractWidgetReducer<OutputSignalModel, OutputSignalDeviceSystem, OutputSignalSelectedSignalChangedAction>
    {
        protected override OutputSignalModel ExecuteReducer(OutputSignalModel newModel, OutputSignalSelectedSignalChangedAction action)
        {
            // An axis that is neither X nor Y matches no case, so the model comes back unchanged.
            // Selecting a signal on one axis never affects the other axis's selection.
            switch (action.Axis)
            {
                case EAxis.X:
                    newModel.SelectedOutputSignalX = action.Signal;
                    break;
                case EAxis.Y:
                    newModel.SelectedOutputSignalY = action.Signal;
                    break;
            }

            return newModel;
        }
    }
}
