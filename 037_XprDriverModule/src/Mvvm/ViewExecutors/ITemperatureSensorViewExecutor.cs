using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using XprDriverModule.Mvvm.Models;

namespace XprDriverModule.Mvvm.ViewExecutors
{
    public interface ITemperatureSensorViewExecutor : IPeriodicModelUpdateWidgetViewExecutor<TemperatureSensorModel>
    {
    }
}
