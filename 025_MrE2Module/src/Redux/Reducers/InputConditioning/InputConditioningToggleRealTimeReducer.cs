/*
 * Applies the real-time flag to the input conditioning model and to both per-axis offset and
 * scaling sub-models, so all three hold the same value afterwards.
 */
using GeneralModuleUi.Redux;
using MrE2Module.Mvvm.Models.InputConditioningStage;
using MrE2Module.Redux.Actions.InputConditioning;
using MrE2ModuleSdk.Device.Systems;

namespace MrE2Module.Redux.Reducers.InputConditioning
{
    public class InputConditioningToggleRealTimeReducer : AbstractWidgetReducer<InputConditioningModel, InputConditioningDeviceSystem, InputConditioningToggleRealTimeAction>
    {
        protected override InputConditioningModel ExecuteReducer(InputConditioningModel newModel, InputConditioningToggleRealTimeAction action)
        {
            newModel.IsRealTime = action.IsRealTime;
            // Both sub-models have ChangeForbidden cleared here, which undoes any value set
            // earlier on either axis, whatever its source.
            newModel.OffsetAndScalingX.ChangeForbidden = false;
            newModel.OffsetAndScalingY.ChangeForbidden = false;
            newModel.OffsetAndScalingX.IsRealTimeInputEnabled = action.IsRealTime;
            newModel.OffsetAndScalingY.IsRealTimeInputEnabled = action.IsRealTime;

            return newModel;
        }
    }
} 
