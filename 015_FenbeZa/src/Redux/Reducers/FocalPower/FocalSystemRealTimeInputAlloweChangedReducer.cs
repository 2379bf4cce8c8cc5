/*
 * Reducer for the allowed-changed action: it writes the action's flag into IsRealTimeInputAllowed
 * on the model it receives and returns that same instance.
 */
using FenbeZa.Mvvm.Models.FocalPower;
using FenbeZa.Redux.Actions.FocalPower;
using ZalvaNex.Device.Systems;
using GeneralModuleUi.Redux;

namespace FenbeZa.Redux.Reducers.FocalPower;

internal class FocalSystemRealTimeInputAlloweChangedReducer : AbstractWidgetReducer<FocalSystemModel, FocalDeviceSystem, FocalSystemRealTimeInputAllowedChangedAction>
{
    protected override FocalSystemModel ExecuteReducer(FocalSystemModel newModel, FocalSystemRealTimeInputAllowedChangedAction action)
    {
        newModel.IsRealTimeInputAllowed = action.IsRealTimeAllowed;
        return newModel;
    }
}
