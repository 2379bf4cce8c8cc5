/*
 * Stores the chosen conditioning mode for one axis on the input conditioning model; the reducer
 * class is internal to its assembly.
 */
using GeneralModuleUi.Redux;
using MrE2Module.Mvvm.Models.InputConditioningStage;
using MrE2Module.Redux.Actions.InputConditioning;
using MrE2ModuleSdk.Device.Systems;

namespace MrE2Module.Redux.Reducers.InputConditioning
{
    internal class InputConditioningChangedModeReducer : AbstractWidgetReducer<InputConditioningModel, InputConditioningDeviceSystem, InputConditioningChangedModeAction>
    {
        protected override InputConditioningModel ExecuteReducer(InputConditioningModel newModel, InputConditioningChangedModeAction action)
        {
            // Only X and Y have cases; any other axis value leaves both selections unchanged and
            // returns the model as received.
            switch (action.Axis)
            {
                case MrE2ModuleSdk.Dto.EAxis.X:
                    newModel.SelectedConditioningX = action.Mode;
                    break;
                case MrE2ModuleSdk.Dto.EAxis.Y:
                    newModel.SelectedConditioningY = action.Mode;
                    break;
            }
            return newModel;
        }
    }
}
