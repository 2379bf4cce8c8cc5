/*
 * Sets the waveform shape of one axis's signal generator. All input channels are locked first, and
 * afterwards only the generator of the action's axis is unlocked and given the new shape.
 */
using MrE2Module.Mvvm.Models.InputSignalStage;
using MrE2Module.Redux.Actions.InputSignal;
using MrE2ModuleSdk.Device.Systems;

namespace MrE2Module.Redux.Reducers.InputSignal.SignalGenerator
{
    public class InputSignalSignalGeneratorSetShapeReducer : AbstractInputSignalReducer<InputSignalSignalGeneratorSetShapeAction>
    {
        protected override InputSignalModel ExecuteReducer(InputSignalModel newModel, InputSignalSignalGeneratorSetShapeAction action)
        {
            UpdateOneChanelOnly(newModel);

            // Because of this ordering, the generator for the chosen axis ends up as the only
            // unlocked input channel.
            newModel.GetSignalGeneratorModel(action.Axis).ChangeForbidden = false;
            newModel.GetSignalGeneratorModel(action.Axis).ValuesForAxis.Shape = action.Shape;

            return newModel;
        }
    }
}
