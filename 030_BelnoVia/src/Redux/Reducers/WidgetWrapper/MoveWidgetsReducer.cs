/*
 * Moves one widget on a dashboard to the position given in the action and recalculates that
 * dashboard's extent. The dashboard is found by the dashboard id inside the action's widget id,
 * then the widget by the full widget id. If either is missing, the copied state is returned
 * unchanged.
 */
using System.Linq;

using BelnoVia.Redux.Actions;
using BelnoVia.Redux.Reducers.Workspaces;
using BelnoVia.Redux.State;
using BelnoVia.Utils;

namespace BelnoVia.Redux.Reducers.WidgetWrapper
{
    public class MoveWidgetsReducer : GeneralModuleUi.Redux.AbstractReducer<ReduxState, MoveWidgetAction>
    {
        protected override ReduxState ExecuteReducer(ReduxState state, MoveWidgetAction action)
        {
            var newState = state.Copy();
            newState.WorkspaceState = newState.WorkspaceState.Copy();

            var dashboardIndex = newState.WorkspaceState.Dashboards.FindIndex(dashboard => dashboard.Id == action.Id.DashboardId);
            if(dashboardIndex < 0) return newState;
            var dashboard = newState.WorkspaceState.Dashboards[dashboardIndex];
            // SingleOrDefault throws if two widgets share the id.
            var widget = dashboard.WidgetList.SingleOrDefault(widgetL => Equals(widgetL.WidgetWrapperId, action.Id));
            if(widget == null) return newState;

            var newWidget = widget.Copy();
            newWidget.Left = action.Left;
            newWidget.Top = action.Top;
            var newDashboard = dashboard.Copy();
            newDashboard.WidgetList = newDashboard.WidgetList.Replace(widget, newWidget);
            // Runs after the Replace so the calculation sees the widget at its new position.
            newDashboard = DashboardExtentCalculator.WithCalculatedExtent(newDashboard);
            // SetItem keeps the updated dashboard at the same index.
            newState.WorkspaceState.Dashboards = newState.WorkspaceState.Dashboards.SetItem(dashboardIndex, newDashboard);

            return newState;
        }
    }
}
