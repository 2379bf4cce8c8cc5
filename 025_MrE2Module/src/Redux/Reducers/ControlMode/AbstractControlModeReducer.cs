/*
 * Base for control mode reducers, adding a helper that the PID gain reducers call first to set
 * ChangeForbidden on all four PID sub-models, both kinds on both axes, before clearing it on the
 * one being edited.
 */
using GeneralModuleUi.Redux;
using MrE2Module.Mvvm.Models.ControlModeStage;
using MrE2ModuleSdk.Device.Systems;
using Redux;

namespace MrE2Module.Redux.Reducers.ControlMode
{
    public abstract class AbstractControlModeReducer<TAction> : AbstractWidgetReducer<ControlModeModel, ControlModeDeviceSystem, TAction> where TAction : class, IAction
    {
        protected void UpdateOneChanelOnly(ControlModeModel newModel)
        {
            newModel.OfPidModelX.ChangeForbidden = true;
            newModel.OfPidModelY.ChangeForbidden = true;
            newModel.AnglePidModelX.ChangeForbidden = true;
            newModel.AnglePidModelY.ChangeForbidden = true;
        }
    }
}
