/*
 * Widget executor with start, stop and restart controls for ongoing updates of its model.
 */
namespace GeneralModuleUi.Mvvm.Module.ViewExecutor;

public interface IPeriodicModelUpdateWidgetViewExecutor<TModel> : IWidgetViewExecutor<TModel>
{
    void StartUpdatingModel();
    void StopUpdatingModel();
    void RestartUpdatingModel();
}
