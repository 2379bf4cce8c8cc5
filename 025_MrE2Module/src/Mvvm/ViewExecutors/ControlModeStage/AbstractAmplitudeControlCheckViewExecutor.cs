/*
 * Lets widget executors check resonant amplitude support, reported only when the product serial
 * number starts with a fixed two-letter prefix.
 */
using GeneralModuleUi.Mvvm.Module.Model;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;


namespace MrE2Module.Mvvm.ViewExecutors.ControlModeStage
{
    public abstract class AbstractAmplitudeControlCheckViewExecutor<TModel> : AbstractWidgetViewExecutor<TModel>
        where TModel : AbstractWidgetModel
    {
        public bool IsResonantAmplitudeAvailable()
        {
            return WidgetId.ProductProperties.SerialNumber.StartsWith("BN");
        }
    }
}
