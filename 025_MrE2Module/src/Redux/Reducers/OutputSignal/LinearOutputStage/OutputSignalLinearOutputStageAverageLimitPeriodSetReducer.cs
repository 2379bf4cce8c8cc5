/*
 * Sets the average-limit period on one axis's linear output stage. Both the X and the Y stage are
 * locked first, and then the stage named by the action's axis is unlocked and given the new
 * period, so only that stage stays open to change.
 */
using MrE2Module.Mvvm.Models.OutputStage;
using MrE2Module.Redux.Actions.OutputSignal;
using MrE2ModuleSdk.Device.Systems;
using MrE2ModuleSdk.Dto;

namespace MrE2Module.Redux.Reducers.OutputSignal.LinearOutputStage
{
    public class OutputSignalLinearOutputStageAverageLimitPeriodSetReducer : AbstractOutputSignalReducer<OutputSignalLinearOutputStageAverageLimitPeriodSetAction>
    {
        protected override OutputSignalModel ExecuteReducer(OutputSignalModel newModel, OutputSignalLinearOutputStageAverageLimitPeriodSetAction action)
        {
            UpdateOneChanelOnly(newModel);

            // An axis other than X or Y matches no case. Then both stages stay forbidden and no
            // period is stored, because the lock above has already run.
            switch (action.Axis)
            {
                case EAxis.X:
                    // The stage is unlocked before the write, so this stage is changeable again
                    // when the reducer returns.
                    newModel.LinearOutputStageX.ChangeForbidden = false;
                    newModel.LinearOutputStageX.AverageLimitPeriod = action.AverageLimitPeriod;
                    break;
                case EAxis.Y:
                    newModel.LinearOutputStageY.ChangeForbidden = false;
                    newModel.LinearOutputStageY.AverageLimitPeriod = action.AverageLimitPeriod;
                    break;
            }

            return newModel;
        }
    }
}
