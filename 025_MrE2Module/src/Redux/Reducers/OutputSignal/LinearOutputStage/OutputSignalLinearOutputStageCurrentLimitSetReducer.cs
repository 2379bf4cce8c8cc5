/*
 * Sets the current limit on one axis's linear output stage. The reducer locks both stages, then
 * unlocks only the stage named by the action's axis and stores the new limit there.
 */
using GeneralModuleUi.Redux;
using MrE2Module.Mvvm.Models.OutputStage;
using MrE2Module.Redux.Actions.OutputSignal;
using MrE2ModuleSdk.Device.Systems;
using MrE2ModuleSdk.Dto;

namespace MrE2Module.Redux.Reducers.OutputSignal.LinearOutputStage
{
    public class OutputSignalLinearOutputStageCurrentLimitSetReducer : AbstractOutputSignalReducer<OutputSignalLinearOutputStageCurrentLimitSetAction>
    {
        protected override OutputSignalModel ExecuteReducer(OutputSignalModel newModel, OutputSignalLinearOutputStageCurrentLimitSetAction action)
        {
            UpdateOneChanelOnly(newModel);
            // With an axis other than X or Y, no case matches. Both stages then stay forbidden
            // from the lock above, and no limit is stored.
            switch (action.Axis)
            {
                case EAxis.X:
                    // The unlock comes first in each case, so the updated stage is the only one
                    // left changeable.
                    newModel.LinearOutputStageX.ChangeForbidden = false;
                    newModel.LinearOutputStageX.CurrentLimit = action.CurrentLimit;
                    break;
                case EAxis.Y:
                    newModel.LinearOutputStageY.ChangeForbidden = false;
                    newModel.LinearOutputStageY.CurrentLimit = action.CurrentLimit;
                    break;
            }

            return newModel;
        }
    }
}
