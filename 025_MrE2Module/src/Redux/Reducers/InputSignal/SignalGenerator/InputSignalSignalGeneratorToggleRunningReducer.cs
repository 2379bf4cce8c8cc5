/*
 * Starts or stops one axis's signal generator by storing the action's running flag. The reducer
 * first locks every input channel, so only the generator of that axis stays changeable.
 */
using MrE2Module.Mvvm.Models.InputSignalStage;
using MrE2Module.Redux.Actions.InputSignal;
using MrE2ModuleSdk.Device.Systems;

namespace MrE2Module.Redux.Reducers.InputSignal.SignalGenerator
{
    public class InputSignalSignalGeneratorToggleRunningReducer : AbstractInputSignalReducer<InputSignalSignalGeneratorToggleAction>
    {
        protected override InputSignalModel ExecuteReducer(InputSignalModel newModel, InputSignalSignalGeneratorToggleAction action)
        {
            UpdateOneChanelOnly(newModel);

            // This must follow the lock-all call; in the other order the generator would also end
            // up forbidden.
            newModel.GetSignalGeneratorModel(action.Axis).ChangeForbidden = false;
            newModel.GetSignalGeneratorModel(action.Axis).IsRunning = action.IsRunning;

            return newModel;
        }
    }
}
