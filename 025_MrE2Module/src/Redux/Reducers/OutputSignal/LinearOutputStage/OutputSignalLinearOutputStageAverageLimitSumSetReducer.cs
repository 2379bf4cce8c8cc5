/*
 * Sets the average-limit sum on one axis's linear output stage. The reducer locks both the X and
 * the Y stage, then unlocks only the stage chosen by the action's axis and stores the sum there.
 */
using GeneralModuleUi.Redux;
using MrE2Module.Mvvm.Models.OutputStage;
using MrE2Module.Redux.Actions.OutputSignal;
using MrE2ModuleSdk.Device.Systems;
using MrE2ModuleSdk.Dto;

namespace MrE2Module.Redux.Reducers.OutputSignal.LinearOutputStage
{
    public class OutputSignalLinearOutputStageAverageLimitSumSetReducer : AbstractOutputSignalReducer<OutputSignalLinearOutputStageAverageLimitSumSetAction>
    {
        protected override OutputSignalModel ExecuteReducer(OutputSignalModel newModel, OutputSignalLinearOutputStageAverageLimitSumSetAction action)
        {
            UpdateOneChanelOnly(newModel);
            // If the axis is neither X nor Y, nothing is written, and both stages are left
            // forbidden by the lock above.
            switch (action.Axis)
            {
                case EAxis.X:
                    // Each case unlocks its own stage and then writes to it, so the other axis
                    // stays locked.
                    newModel.LinearOutputStageX.ChangeForbidden = false;
                    newModel.LinearOutputStageX.AverageLimitSum = action.AverageLimitSum;
                    break;
                case EAxis.Y:
                    newModel.LinearOutputStageY.ChangeForbidden = false;
                    newModel.LinearOutputStageY.AverageLimitSum = action.AverageLimitSum;
                    break;
            }

            return newModel;
        }
    }
}
