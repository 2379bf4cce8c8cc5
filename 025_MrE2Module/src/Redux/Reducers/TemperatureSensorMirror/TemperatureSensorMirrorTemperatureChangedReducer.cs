/*
 * Stores a new mirror temperature reading from the action and clears ThresholdUpdate, which marks
 * the latest change to the model as a reading rather than a threshold change.
 */
using GeneralModuleUi.Redux;
using MrE2Module.Mvvm.Models;
using MrE2Module.Redux.Actions;
using MrE2ModuleSdk.Device.Systems;

namespace MrE2Module.Redux.Reducers.TemperatureSensorMirror
{
    public class TemperatureSensorMirrorTemperatureChangedReducer : AbstractWidgetReducer<TemperatureSensorMirrorModel, TemperatureSensorMirrorDeviceSystem, TemperatureSensorMirrorTemperatureChangedAction>
    {
        protected override TemperatureSensorMirrorModel ExecuteReducer(TemperatureSensorMirrorModel newModel, TemperatureSensorMirrorTemperatureChangedAction action)
        {
            // This flag is set to true by the threshold reducer, so here it is switched back to
            // false for readings.
            newModel.ThresholdUpdate = false;
            newModel.MirrorTemperature = action.Temperature;

            return newModel;
        }
    }
}
