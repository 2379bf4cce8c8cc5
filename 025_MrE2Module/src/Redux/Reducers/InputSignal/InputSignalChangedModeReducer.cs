/*
 * Records which input signal mode is selected for one axis, writing the action's mode into either
 * the X or the Y slot of the input model. No channel lock flags are touched.
 */
using GeneralModuleUi.Redux;
using MrE2Module.Mvvm.Models.InputSignalStage;
using MrE2ModuleSdk.Device.Systems;
using MrE2ModuleSdk.Dto;
using MrE2Module.Redux.Actions.InputSignal;

namespace MrE2Module.Redux.Reducers.InputSignal
{
    public class InputSignalChangedModeReducer : AbstractWidgetReducer<InputSignalModel, InputSignalDeviceSystem, InputSignalChangedModeAction>
    {
        protected override InputSignalModel ExecuteReducer(InputSignalModel newModel, InputSignalChangedModeAction action)
        {
            // An axis value other than X or Y matches no case. In that case no field is written
            // and the model is returned unchanged.
            switch (action.Axis)
            {
                case EAxis.X:
                    newModel.SelectedSignalX = action.Mode;
                    break;
                case EAxis.Y:
                    newModel.SelectedSignalY = action.Mode;
                    break;
            }

            return newModel;
        }
    }
}
