/*
 * Stores a new proxy board temperature reading from the action and clears the ThresholdUpdate
 * flag. The flag therefore shows that the latest change to this model was a reading and not a
 * threshold.
 */
using GeneralModuleUi.Redux;
using MrE2Module.Mvvm.Models;
using MrE2Module.Redux.Actions;
using MrE2ModuleSdk.Device.Systems;

namespace MrE2Module.Redux.Reducers.TemperatureSensorElectronic
{
    public class TemperatureSensorElectronicTemperatureChangedReducer : AbstractWidgetReducer<TemperatureSensorElectronicsModel, TemperatureSensorElectronicsDeviceSystem, TemperatureSensorElectronicTemperatureChangedAction>
    {
        protected override TemperatureSensorElectronicsModel ExecuteReducer(TemperatureSensorElectronicsModel newModel, TemperatureSensorElectronicTemperatureChangedAction action)
        {
            // The threshold reducer sets this flag to true, so the two reducers together keep it
            // pointing at whichever value changed last.
            newModel.ThresholdUpdate = false;
            newModel.ProxyBoardTemperature = action.Temperature;

            return newModel;
        }
    }
}
