/*
 * Sets the sample frequency of one axis's arbitrary-vector input. It first locks every input
 * channel on both axes, so afterwards only the arbitrary-vector model of the action's axis stays
 * open to change.
 */
using MrE2Module.Mvvm.Models.InputSignalStage;
using MrE2Module.Redux.Actions.InputSignal;
using MrE2ModuleSdk.Device.Systems;

namespace MrE2Module.Redux.Reducers.InputSignal.ArbitraryVector
{
    public class InputSignalArbitraryVectorChangeFrequencyReducer : AbstractInputSignalReducer<InputSignalArbitraryVectorChangeFrequencyAction>
    {
        protected override InputSignalModel ExecuteReducer(InputSignalModel newModel, InputSignalArbitraryVectorChangeFrequencyAction action)
        {
            UpdateOneChanelOnly(newModel);

            // This must come after the lock-all call, or that call would set this channel back to
            // forbidden.
            newModel.GetArbitraryVectorModel(action.Axis).ChangeForbidden = false;
            newModel.GetArbitraryVectorModel(action.Axis).SampleFrequency = action.Frequency;
            return newModel;
        }
    }
}
