/*
 * Stores a new angle PID P gain for one axis and leaves that axis's angle PID model as the only
 * PID sub-model with ChangeForbidden cleared.
 */
using GeneralModuleUi.Redux;
using MrE2Module.Mvvm.Models.ControlModeStage;
using MrE2Module.Redux.Actions.ControlMode;
using MrE2ModuleSdk.Device.Systems;
using Newtonsoft.Json;

namespace MrE2Module.Redux.Reducers.ControlMode.AnglePID
{
    public class ControlModeAnglePidPGainChangedReducer : AbstractControlModeReducer<ControlModeAnglePidPGainChangedAction>
    {
        protected override ControlModeModel ExecuteReducer(ControlModeModel newModel, ControlModeAnglePidPGainChangedAction action)
        {
            // Locking all four first means any PID sub-model other than the one fetched below
            // stays locked after this reducer runs.
            UpdateOneChanelOnly(newModel);
            newModel.GetAnglePidModel(action.Axis).ChangeForbidden = false;
            newModel.GetAnglePidModel(action.Axis).PGain = action.PGain;

            return newModel;
        }
    }
}
