/*
 * Widget executor that can also fetch values from a device asynchronously, returning a Task.
 */
using System.Threading.Tasks;

namespace GeneralModuleUi.Mvvm.Module.ViewExecutor;

public interface IDeviceValuesWidgetViewExecutor<TModel> : IWidgetViewExecutor<TModel>
{
    Task GetValuesFromDevice();
}
