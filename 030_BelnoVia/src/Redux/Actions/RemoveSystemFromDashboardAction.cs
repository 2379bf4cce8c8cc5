/*
 * Redux action naming, by a get-only id, the widget wrapper to remove from its dashboard.
 */
using GeneralModuleUi.Dto;
using Redux;

namespace BelnoVia.Redux.Actions;

public class RemoveSystemFromDashboardAction : IAction
{
    public WidgetWrapperId WidgetId { get; }
    
    public RemoveSystemFromDashboardAction(WidgetWrapperId widgetId)
    {
        WidgetId = widgetId;
    }
}
