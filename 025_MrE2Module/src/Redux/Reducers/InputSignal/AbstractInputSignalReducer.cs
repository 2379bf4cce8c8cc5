using GeneralModuleUi.Redux;
using MrE2Module.Mvvm.Models.InputSignalStage;
using MrE2ModuleSdk.Device.Systems;
using Redux;

namespace MrE2Module.Redux.Reducers.InputSignal
{
    /// <summary>
    /// Create for DRY purpose, all action that call it, need to FORBID all Input stage change
    /// </summary>
    public abstract class AbstractInputSignalReducer<TAction> : AbstractWidgetReducer<InputSignalModel, InputSignalDeviceSystem, TAction> 
        where TAction : class, IAction
    {
        /// <summary>
        /// Locks all six input models, both axes of each source kind. Callers then clear the flag
        /// on the single model they edit; calling this after that would lock it again.
        /// </summary>
        protected void UpdateOneChanelOnly(InputSignalModel newModel)
        {
            //  FORBID INPUT STUFF
            newModel.UsbUartX.ChangeForbidden = true;
            newModel.UsbUartY.ChangeForbidden = true;

            newModel.SignalGeneratorX.ChangeForbidden = true;
            newModel.SignalGeneratorY.ChangeForbidden = true;

            newModel.ArbitaryVectorModelX.ChangeForbidden = true;
            newModel.ArbitaryVectorModelY.ChangeForbidden = true;
        }
    }
}
