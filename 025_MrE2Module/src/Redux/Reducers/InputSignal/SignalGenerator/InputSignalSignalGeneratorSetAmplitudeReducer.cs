/*
 * Sets the amplitude of one axis's signal generator. The reducer locks every input channel on both
 * axes and then unlocks only that axis's generator, which is the channel that receives the new
 * amplitude value.
 */
using MrE2ModuleSdk.Device.Systems;
using MrE2Module.Mvvm.Models.InputSignalStage;
using MrE2Module.Redux.Actions.InputSignal;

namespace MrE2Module.Redux.Reducers.InputSignal.SignalGenerator
{
    public class InputSignalSignalGeneratorSetAmplitudeReducer : AbstractInputSignalReducer<InputSignalSignalGeneratorSetAmplitudeAction>
    {
        protected override InputSignalModel ExecuteReducer(InputSignalModel newModel, InputSignalSignalGeneratorSetAmplitudeAction action)
        {
            UpdateOneChanelOnly(newModel);

            // If this unlock ran before the shared lock-all call, this generator would stay
            // forbidden along with the rest.
            newModel.GetSignalGeneratorModel(action.Axis).ChangeForbidden = false;
            newModel.GetSignalGeneratorModel(action.Axis).ValuesForAxis.Amplitude = action.Amplitude;

            return newModel;
        }
    }
}
