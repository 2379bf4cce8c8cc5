/*
 * Stores a new optical feedback PID P gain for one axis, leaving that axis's OF PID model as the
 * only PID sub-model unlocked.
 */
using GeneralModuleUi.Redux;
using MrE2Module.Mvvm.Models.ControlModeStage;
using MrE2Module.Redux.Actions.ControlMode;
using MrE2ModuleSdk.Device.Systems;
using Newtonsoft.Json;

namespace MrE2Module.Redux.Reducers.ControlMode.OFPID
{
    public class ControlModeOfPidPGainChangedReducer : AbstractControlModeReducer<ControlModeOfPidPGainChangedAction>
    {
        protected override ControlModeModel ExecuteReducer(ControlModeModel newModel, ControlModeOfPidPGainChangedAction action)
        {
            // Locking all four first means every PID sub-model other than the one fetched below
            // stays locked after this reducer.
            UpdateOneChanelOnly(newModel);
            newModel.GetOfPidModel(action.Axis).ChangeForbidden = false;
            newModel.GetOfPidModel(action.Axis).PGain = action.PGain;

            return newModel;
        }
    }
}
