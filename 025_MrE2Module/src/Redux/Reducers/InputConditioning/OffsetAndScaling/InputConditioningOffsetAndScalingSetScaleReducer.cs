/*
 * Writes a new scale into one axis's values and leaves that axis's offset and scaling sub-model
 * with ChangeForbidden cleared.
 */
using GeneralModuleUi.Redux;
using MrE2Module.Mvvm.Models.InputConditioningStage;
using MrE2Module.Redux.Actions.InputConditioning;
using MrE2ModuleSdk.Device.Systems;

namespace MrE2Module.Redux.Reducers.InputConditioning.OffsetAndScaling
{
    public class InputConditioningOffsetAndScalingSetScaleReducer : AbstractInputConditioningReducer<InputConditioningOffsetAndScalingSetScaleAction>
    {
        protected override InputConditioningModel ExecuteReducer(InputConditioningModel newModel, InputConditioningOffsetAndScalingSetScaleAction action)
        {
            // The X sub-model is replaced by the object its Clone returns before any flag changes,
            // so writes below that reach X land on that returned object.
            newModel.OffsetAndScalingX = (InputConditioningOffsetAndScalingModel)newModel.OffsetAndScalingX.Clone();
            UpdateOneChanelOnly(newModel);
            // Clearing the flag only after the helper call keeps the chosen axis open even if the
            // helper set it.
            newModel.GetOffsetAndScalingModel(action.Axis).ChangeForbidden = false;
            newModel.GetOffsetAndScalingModel(action.Axis).ValuesForAxis.Scale = action.Scale;
        
            return newModel;
        }
    }
}
