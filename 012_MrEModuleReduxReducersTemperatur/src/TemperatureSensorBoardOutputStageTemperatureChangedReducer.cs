/*
 * Handles a temperature-changed action by writing its temperature into the model's proxy board
 * temperature and clearing the threshold-update flag.
 */
using GeneralModuleUi.Redux;
using MrEModule.Mvvm.Models;
using MrEModule.Redux.Actions;
using MrEModuleSdk.Device.Systems;

namespace MrEModule.Redux.Reducers.TemperatureSensorElectronic
{
    public class TemperatureSensorBoardOutputStageTemperatureChangedReducer : AbstractWidgetReducer<TemperatureSensorElectronicsModel, TemperatureSensorElectronicsDeviceSystem, TemperatureSensorElectronicTemperatureChangedAction>
    {
        protected override TemperatureSensorElectronicsModel ExecuteReducer(TemperatureSensorElectronicsModel newModel, TemperatureSensorElectronicTemperatureChangedAction action)
        {
            // Reset on every temperature change, so a model returned here always has
            // ThresholdUpdate false.
            newModel.ThresholdUpdate = false;
            newModel.ProxyBoardTemperature = action.Temperature;
            // Returns the same instance it received, mutated in place.
            return newModel;
        }
    }
}
