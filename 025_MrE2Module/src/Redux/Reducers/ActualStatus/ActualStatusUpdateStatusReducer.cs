/*
 * Copies every reading from a status update action onto the actual status widget model and returns
 * that same model object.
 */
using MrE2Module.Mvvm.Models;
using MrE2Module.Redux.Actions;
using MrE2ModuleSdk.Device;
using MrE2ModuleSdk.Device.Systems;
using GeneralModuleUi.Redux;

namespace MrE2Module.Redux.Reducers.ActualStatus
{
    public class ActualStatusUpdateStatusReducer : AbstractWidgetReducer<ActualStatusWidgetModel, ActualStatusDeviceSystem, ActualStatusUpdateStatusAction>
    {
        protected override ActualStatusWidgetModel ExecuteReducer(ActualStatusWidgetModel newModel, ActualStatusUpdateStatusAction action)
        {
                // Values are taken as sent: the int temperature and four floats are written with
                // no smoothing, clamping or comparison to the previous model.
                newModel.MirrorTemperature = action.MirrorTemperature;
                newModel.OutputOpticalFeedbackX = action.OutputOpticalFeedbackX;
                newModel.OutputOpticalFeedbackY = action.OutputOpticalFeedbackY;
                newModel.OutputStageCurrentX = action.OutputStageCurrentX;
                newModel.OutputStageCurrentY = action.OutputStageCurrentY;

            return newModel;
        }
    }
}
