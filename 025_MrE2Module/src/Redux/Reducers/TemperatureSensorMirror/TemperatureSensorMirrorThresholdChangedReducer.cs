/*
 * Stores a new mirror temperature threshold from the action and sets ThresholdUpdate to true,
 * which marks the latest change as a threshold change.
 */
using GeneralModuleUi.Redux;
using MrE2Module.Mvvm.Models;
using MrE2Module.Redux.Actions;
using MrE2ModuleSdk.Device.Systems;

namespace MrE2Module.Redux.Reducers.TemperatureSensorMirror
{
    internal class TemperatureSensorMirrorThresholdChangedReducer : AbstractWidgetReducer<TemperatureSensorMirrorModel, TemperatureSensorMirrorDeviceSystem, TemperatureSensorMirrorThresholdChangedActions>
    {
        protected override TemperatureSensorMirrorModel ExecuteReducer(TemperatureSensorMirrorModel newModel, TemperatureSensorMirrorThresholdChangedActions action)
        {
            // The flag remains true only until the next reading arrives, because the temperature
            // reducer clears it again.
            newModel.ThresholdUpdate = true;
            newModel.TemperatureThreshold = action.Threshold;

            return newModel;
        }
    }
}
