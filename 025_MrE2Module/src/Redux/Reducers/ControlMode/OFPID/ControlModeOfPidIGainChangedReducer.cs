using GeneralModuleUi.Redux;
using MrE2Module.Mvvm.Models.ControlModeStage;
using MrE2Module.Redux.Actions.ControlMode;
using MrE2ModuleSdk.Device.Systems;
using Newtonsoft.Json;

namespace MrE2Module.Redux.Reducers.ControlMode.OFPID
{
    public class ControlModeOfPidIGainChangedReducer : AbstractControlModeReducer<ControlModeOfPidIGainChangedAction>
    {
        protected override ControlModeModel ExecuteReducer(ControlModeModel newModel, ControlModeOfPidIGainChangedAction action)
        {
            // Locking all four first means every PID sub-model other than the one fetched below
            // stays locked after this reducer.
            UpdateOneChanelOnly(newModel);
            newModel.GetOfPidModel(action.Axis).ChangeForbidden = false;
            newModel.GetOfPidModel(action.Axis).IGain = action.IGain;

            return newModel;
        }
    }
}
