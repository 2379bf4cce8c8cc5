/*
 * View-model side of a widget, paired with a non-generic executor. It takes callbacks for dispatch
 * and notification that match the executor's events, and it can later drop the dispatch callback
 * again. It also registers its widget id and shared event, receives model changes and menu item
 * ids, and has hooks for after registration, closing and reopening.
 */
using GeneralModuleUi.Dto;
using GeneralModuleUi.Mvvm.Module.Model;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using LorsaLix.Dtos;
using Redux;
using System;

namespace GeneralModuleUi.Mvvm.Module.ViewModel;

public interface IWidgetViewModel
{
    IWidgetViewExecutor ViewExecutorPlatform { get; }

    void RegisterWidgetId(WidgetId id);
    void RegisterDispatch(Action<IAction> action);
    void RegisterNotification(Action<string, ENotificationType, int> action);
    void UnregisterDispatch(Action<IAction> action);
    void PropagateModelChange(AbstractWidgetModel changedModel);
    void ExecuteMenuItem(int actionItemId);
    void PostRegistration();
    void PostClose();
    void PostReopenWidget();

    void SharedEventInvoked(WidgetId widgetId, long eventCode);
    void RegisterSharedEvent(SharedEvent onWidgetSharedEvent);
}
