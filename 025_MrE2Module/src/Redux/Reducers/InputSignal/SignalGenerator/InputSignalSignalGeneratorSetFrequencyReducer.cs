/*
 * Stores a new frequency for one axis's signal generator. All six input channels are locked first,
 * and then only the generator of the action's axis is reopened and given the frequency.
 */
using MrE2Module.Mvvm.Models.InputSignalStage;
using MrE2Module.Redux.Actions.InputSignal;
using MrE2ModuleSdk.Device.Systems;

namespace MrE2Module.Redux.Reducers.InputSignal.SignalGenerator
{
    public class InputSignalSignalGeneratorSetFrequencyReducer : AbstractInputSignalReducer<InputSignalSignalGeneratorSetFrequencyAction>
    {
        protected override InputSignalModel ExecuteReducer(InputSignalModel newModel, InputSignalSignalGeneratorSetFrequencyAction action)
        {
            UpdateOneChanelOnly(newModel);

            // The order matters here, because the lock-all call above would otherwise override
            // this reopening of the chosen generator.
            newModel.GetSignalGeneratorModel(action.Axis).ChangeForbidden = false;
            newModel.GetSignalGeneratorModel(action.Axis).ValuesForAxis.Frequency = action.Frequency;

            return newModel;
        }
    }
}
