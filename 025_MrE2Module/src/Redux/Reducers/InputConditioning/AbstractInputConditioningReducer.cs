using GeneralModuleUi.Redux;
using MrE2Module.Mvvm.Models.InputConditioningStage;
using MrE2ModuleSdk.Device.Systems;
using Redux;

namespace MrE2Module.Redux.Reducers.InputConditioning
{
    /// <summary>
    /// Create for DRY purpose, all action that call it, need to FORBID all Input stage change
    /// </summary>
    public abstract class AbstractInputConditioningReducer<TAction> : AbstractWidgetReducer<InputConditioningModel, InputConditioningDeviceSystem, TAction>
        where TAction : class, IAction
    {
        /// <summary>
        /// Only the offset-and-scaling models are locked; callers must clear the flag on the edited
        /// axis after this, not before.
        /// </summary>
        protected void UpdateOneChanelOnly(InputConditioningModel newModel)
        {
            newModel.OffsetAndScalingX.ChangeForbidden = true;
            newModel.OffsetAndScalingY.ChangeForbidden = true;
        }
    }
}
