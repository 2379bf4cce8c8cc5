/*
 * Redux action that puts a selected system onto a dashboard as a widget. It carries the widget id,
 * the system state, the widget content, the target dashboard id and a flag for the parent's
 * scroll.
 */
using GeneralModuleUi.Dto;
using BelnoVia.Dto;
using BelnoVia.Redux.State;
using Redux;

namespace BelnoVia.Redux.Actions;

public class AddSystemToDashboardAction : IAction
{
    public WidgetId Id { get; }
    public SystemState Selected { get; }
    public WidgetContentState Content { get; }
    public long DashboardId { get; }
    public bool ParentScrollDisabled { get; }
    /// <summary>
    /// All five values are fixed at construction; the properties have no setters.
    /// </summary>
    public AddSystemToDashboardAction(WidgetId id, SystemState selected, WidgetContentState content, long dashboardId, bool parentScrollDisabled)
    {
        Id = id;
        Selected = selected;
        Content = content;
        DashboardId = dashboardId;
        ParentScrollDisabled = parentScrollDisabled;
    }
}
