/*
 * Updates the phase delay of one axis's signal generator. The reducer locks every input channel on
 * both axes, then reopens only the generator named by the action's axis and stores the delay in
 * it.
 */
using MrE2Module.Mvvm.Models.InputSignalStage;
using MrE2Module.Redux.Actions.InputSignal;
using MrE2ModuleSdk.Device.Systems;

namespace MrE2Module.Redux.Reducers.InputSignal.SignalGenerator
{
    public class InputSignalSignalGeneratorSetPhaseDelayReducer : AbstractInputSignalReducer<InputSignalSignalGeneratorSetPhaseDelayAction>
    {
        protected override InputSignalModel ExecuteReducer(InputSignalModel newModel, InputSignalSignalGeneratorSetPhaseDelayAction action)
        {
            UpdateOneChanelOnly(newModel);

            // This unlock must follow the lock-all call, or the generator would remain forbidden
            // like all the others.
            newModel.GetSignalGeneratorModel(action.Axis).ChangeForbidden = false; 
            newModel.GetSignalGeneratorModel(action.Axis).ValuesForAxis.PhaseDelay = action.PhaseDelay;

            return newModel;
        }
    }
}
