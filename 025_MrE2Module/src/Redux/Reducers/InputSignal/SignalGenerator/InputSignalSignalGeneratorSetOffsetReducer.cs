/*
 * Sets the offset of one axis's signal generator. Every input channel is locked, the generator of
 * the action's axis is unlocked, and the offset is written into its per-axis values.
 */
using MrE2Module.Mvvm.Models.InputSignalStage;
using MrE2Module.Redux.Actions.InputSignal;
using MrE2ModuleSdk.Device.Systems;

namespace MrE2Module.Redux.Reducers.InputSignal.SignalGenerator
{
    public class InputSignalSignalGeneratorSetOffsetReducer : AbstractInputSignalReducer<InputSignalSignalGeneratorSetOffsetAction>
    {
        protected override InputSignalModel ExecuteReducer(InputSignalModel newModel, InputSignalSignalGeneratorSetOffsetAction action)
        {
            UpdateOneChanelOnly(newModel);

            // Reopening after the shared lock is what leaves this generator as the only changeable
            // input channel.
            newModel.GetSignalGeneratorModel(action.Axis).ChangeForbidden = false;
            newModel.GetSignalGeneratorModel(action.Axis).ValuesForAxis.Offset = action.Offset;

            return newModel;
        }
    }
}
