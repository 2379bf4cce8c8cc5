/*
 * Reducer for the real-time changed action: it sets IsRealTime on the focal system model and on
 * its continuous, switched and waveform sub-models, so all four hold the same value, then returns
 * the same instance.
 */
using FenbeZa.Mvvm.Models.FocalPower;
using FenbeZa.Redux.Actions.FocalPower;
using ZalvaNex.Device.Systems;
using GeneralModuleUi.Redux;

namespace FenbeZa.Redux.Reducers.FocalPower;

public class FocalSystemRealTimeInputChangedReducer : AbstractWidgetReducer<FocalSystemModel, FocalDeviceSystem, FocalSystemRealTimeInputChangedAction>
{
    protected override FocalSystemModel ExecuteReducer(FocalSystemModel newModel, FocalSystemRealTimeInputChangedAction action)
    {
        newModel.IsRealTime = action.IsRealTime;

        newModel.ContinuousModeModel.IsRealTime = action.IsRealTime;
        newModel.SwitchedModeModel.IsRealTime = action.IsRealTime;
        newModel.WaveformModeModel.IsRealTime = action.IsRealTime;
        
        return newModel;
    }
}
