/*
 * Stores a new temperature threshold from the action and sets ThresholdUpdate to true. This marks
 * the latest change to the model as a threshold change rather than a reading.
 */
using GeneralModuleUi.Redux;
using MrE2Module.Mvvm.Models;
using MrE2Module.Redux.Actions;
using MrE2ModuleSdk.Device.Systems;

namespace MrE2Module.Redux.Reducers.TemperatureSensorElectronic
{
    public class TemperatureSensorElectronicThresholdChangedReducer : AbstractWidgetReducer<TemperatureSensorElectronicsModel, TemperatureSensorElectronicsDeviceSystem, TemperatureSensorElectronicThresholdChangedActions>
    {
        protected override TemperatureSensorElectronicsModel ExecuteReducer(TemperatureSensorElectronicsModel newModel, TemperatureSensorElectronicThresholdChangedActions action)
        {
            // The next temperature reading resets this flag to false, so it stays true only until
            // a new reading arrives.
            newModel.ThresholdUpdate = true;
            newModel.TemperatureThreshold = action.Threshold;

            return newModel;
        }
    }
}
