using FenbeZa.Mvvm.Models;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;

namespace FenbeZa.Mvvm.ViewExecutors
{
    /// <summary>
    /// Polls the lens temperature while the widget is open.
    /// </summary>
    public interface ITemperatureSensorViewExecutor : IPeriodicModelUpdateWidgetViewExecutor<TemperatureSensorModel>
    {
    }
}
