/*
 * Removes one widget wrapper from the dashboard named in its id and recalculates that dashboard's
 * extent, which can shrink it. The AllWidgetList holder for the widget is left in place.
 */
using System.Linq;
using BelnoVia.Redux.Actions;
using BelnoVia.Redux.Reducers.Workspaces;
using BelnoVia.Redux.State;
using GeneralModuleUi.Redux;

namespace BelnoVia.Redux.Reducers.Systems
{
    public class RemoveSystemFromDashboardReducer : AbstractReducer<ReduxState, RemoveSystemFromDashboardAction>
    {
        protected override ReduxState ExecuteReducer(ReduxState state, RemoveSystemFromDashboardAction action)
        {
            ReduxState newState = state.Copy();
            newState.WorkspaceState = newState.WorkspaceState.Copy();
            // Single throws if no dashboard, or more than one, has this id; the widget lookup
            // below behaves the same way.
            DashboardState dashboard = newState.WorkspaceState.Dashboards.Single(dashboard => dashboard.Id.Equals(action.WidgetId.DashboardId));
            WidgetWrapperState widgetToRemove = dashboard.WidgetList.Single(widget => Equals(widget.WidgetWrapperId, action.WidgetId));

            DashboardState newDashboard = dashboard.Copy();
            newDashboard.WidgetList = newDashboard.WidgetList.Remove(widgetToRemove);
            newDashboard = DashboardExtentCalculator.WithCalculatedExtent(newDashboard);
            newState.WorkspaceState.Dashboards = newState.WorkspaceState.Dashboards.Replace(dashboard, newDashboard);

            return newState;
        }
    }
}
