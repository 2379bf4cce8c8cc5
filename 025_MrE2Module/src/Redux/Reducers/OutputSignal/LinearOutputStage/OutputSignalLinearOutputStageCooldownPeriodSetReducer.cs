/*
 * Stores a cooldown period on one axis's linear output stage. Both stages are locked first, and
 * afterwards only the stage picked by the action's axis is unlocked and given the period.
 */
using GeneralModuleUi.Redux;
using MrE2Module.Mvvm.Models.OutputStage;
using MrE2Module.Redux.Actions.OutputSignal;
using MrE2ModuleSdk.Device.Systems;
using MrE2ModuleSdk.Dto;

namespace MrE2Module.Redux.Reducers.OutputSignal.LinearOutputStage
{
    public class OutputSignalLinearOutputStageCooldownPeriodSetReducer : AbstractOutputSignalReducer<OutputSignalLinearOutputStageCooldownPeriodSetAction>
    {
        protected override OutputSignalModel ExecuteReducer(OutputSignalModel newModel, OutputSignalLinearOutputStageCooldownPeriodSetAction action)
        {
            UpdateOneChanelOnly(newModel);

            // An axis value outside X and Y falls through every case. The model then returns with
            // both stages forbidden and the cooldown periods unchanged.
            switch (action.Axis)
            {
                case EAxis.X:
                    // Unlocking only the matched stage keeps the other axis locked once this
                    // reducer has run.
                    newModel.LinearOutputStageX.ChangeForbidden = false;
                    newModel.LinearOutputStageX.CooldownPeriod = action.CooldownPeriod;
                    break;
                case EAxis.Y:
                    newModel.LinearOutputStageY.ChangeForbidden = false;
                    newModel.LinearOutputStageY.CooldownPeriod = action.CooldownPeriod;
                    break;
            }

            return newModel;
        }
    }
}
