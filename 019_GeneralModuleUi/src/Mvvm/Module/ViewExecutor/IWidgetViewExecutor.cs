/*
 * Bridges a widget to the Redux store and the UI: it raises DispatchModel with Redux actions and
 * ShowNotificationEvent with a message, a notification type and an integer, and it receives model
 * changes through PropagateModelChange. It also runs menu items by integer id and holds a widget
 * id and a shared event. The generic variant adds a typed model through IViewExecutor.
 */
using GeneralModuleUi.Dto;
using GeneralModuleUi.Mvvm.Module.Model;
using GeneralModuleUi.Mvvm.Platform;
using LorsaLix.Dtos;
using Redux;
using System;

namespace GeneralModuleUi.Mvvm.Module.ViewExecutor;

public interface IWidgetViewExecutor
{
    event Action<IAction> DispatchModel;
    event Action<string, ENotificationType, int> ShowNotificationEvent;
    SharedEvent WidgetSharedEvent { get; set; }
    /// <summary>
    /// Takes the model as plain object; a typed copy is available only through the generic
    /// interface.
    /// </summary>
    void PropagateModelChange(object model);
    AbstractWidgetModel MvvmModel { get; }
    WidgetId WidgetId { get; set; }
    void ExecuteMenuItem(int actionItemId);
    void PostConstructor();
    void RegisterWidgetSharedEvent(SharedEvent onWidgetSharedEvent);
}

/// <summary>
/// Widget executor holding a model of one type; view models follow it through OnModelChange.
/// </summary>
public interface IWidgetViewExecutor<TModel> : IWidgetViewExecutor, IViewExecutor<TModel>
{
}
