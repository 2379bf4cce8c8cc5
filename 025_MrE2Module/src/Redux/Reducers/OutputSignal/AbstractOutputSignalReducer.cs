using GeneralModuleUi.Redux;
using MrE2Module.Mvvm.Models.OutputStage;
using MrE2ModuleSdk.Device.Systems;
using Redux;

namespace MrE2Module.Redux.Reducers.OutputSignal
{
    /// <summary>
    /// Create for DRY purpose, all action that call it, need to FORBID all Output stage change
    /// </summary>
    public abstract class AbstractOutputSignalReducer<TAction> : AbstractWidgetReducer<OutputSignalModel, OutputSignalDeviceSystem, TAction> 
                                                                 where TAction : class, IAction
    {
        /// <summary>
        /// Locks both linear stages. Callers must run this first and only then clear the flag on
        /// the edited axis, or that axis stays locked too.
        /// </summary>
        protected void UpdateOneChanelOnly(OutputSignalModel newModel)
        {
            newModel.LinearOutputStageX.ChangeForbidden = true;
            newModel.LinearOutputStageY.ChangeForbidden = true;
        }
    }
}
