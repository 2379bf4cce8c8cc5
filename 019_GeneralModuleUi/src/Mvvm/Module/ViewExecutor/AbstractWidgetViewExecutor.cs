/*
 * Base for widget executors: it holds the model and widget id and raises events for model changes,
 * Redux action dispatch and notifications, each only when it has subscribers.
 */
using System;
using GeneralModuleUi.Dto;
using GeneralModuleUi.Mvvm.Module.Model;
using GeneralModuleUi.Mvvm.Platform;
using GeneralModuleUi.Redux;
using LorsaLix.Dtos;
using Redux;

#pragma warning disable CS0067
namespace GeneralModuleUi.Mvvm.Module.ViewExecutor;

public abstract class AbstractWidgetViewExecutor<TModel> : IWidgetViewExecutor<TModel> where TModel : AbstractWidgetModel
{
    public abstract void PostConstructor();
    public TModel Model { get; protected set; }
    public WidgetId WidgetId { get; set; }
    public virtual void ExecuteMenuItem(int actionItemId) { }

    protected void Dispatch(IWidgetAction action)
    {
        // Stamps this widget's id on the action before dispatching it.
        action.WidgetId = WidgetId;
        DispatchModel?.Invoke(action);
    }

    protected void Dispatch(params IWidgetAction[] actions)
    {
        // Wraps several actions, with the widget id, into a single EnumerableWidgetAction.
        DispatchModel?.Invoke(new EnumerableWidgetAction(WidgetId, actions));
    }
    

    public event Action<TModel> OnModelChange;
    public event Action<IAction> DispatchModel;
    public event Action<string, ENotificationType, int> ShowNotificationEvent;
    public SharedEvent WidgetSharedEvent { get; set; }

    /// <summary>
    /// Notifications stay visible for 5000 ms unless a different duration is given.
    /// </summary>
    protected void ShowNotification(string notificationText, ENotificationType notificationType, int notificationTimeMs = 5000)
    {
        ShowNotificationEvent?.Invoke(notificationText, notificationType, notificationTimeMs);
    }

    protected void TriggerModelChanged(TModel model)
    {
        Model = model;
        OnModelChange?.Invoke(model);
    }

    public void PropagateModelChange(object model)
    {
        // The `as` cast turns a non-TModel argument into null, which then becomes Model and is
        // passed to listeners.
        TriggerModelChanged(model as TModel);
    }

    public AbstractWidgetModel MvvmModel => Model;

    public void Unregister() {}

    public void RegisterWidgetSharedEvent(SharedEvent onWidgetSharedEvent)
    {
        WidgetSharedEvent = onWidgetSharedEvent;
    }

    public void InvokeSharedEvent(long eventCode = 0)
    {
        // Relies on WidgetSharedEvent having been set, through RegisterWidgetSharedEvent or the
        // property, before this is called.
        WidgetSharedEvent.Invoke(WidgetId, eventCode);
    }
}
