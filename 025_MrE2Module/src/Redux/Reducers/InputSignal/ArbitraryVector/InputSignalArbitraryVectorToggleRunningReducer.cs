/*
 * Starts or stops one axis's arbitrary-vector input by storing the action's running flag. It first
 * locks every input channel, so only the arbitrary-vector model of the action's axis remains
 * changeable.
 */
using MrE2Module.Mvvm.Models.InputSignalStage;
using MrE2Module.Redux.Actions.InputSignal;
using MrE2ModuleSdk.Device.Systems;

namespace MrE2Module.Redux.Reducers.InputSignal.ArbitraryVector
{
    public class InputSignalArbitraryVectorToggleRunningReducer : AbstractInputSignalReducer<InputSignalArbitraryVectorToggleRunningAction>
    {
        protected override InputSignalModel ExecuteReducer(InputSignalModel newModel, InputSignalArbitraryVectorToggleRunningAction action)
        {
            UpdateOneChanelOnly(newModel);

            // The unlock has to follow the lock-all call; in the other order this channel would
            // end up forbidden too.
            newModel.GetArbitraryVectorModel(action.Axis).ChangeForbidden = false;
            newModel.GetArbitraryVectorModel(action.Axis).IsRunning = action.IsRunning;
            return newModel;
        }
    }
}
