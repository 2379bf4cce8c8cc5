/*
 * Sets one widget's width and height from the action and recalculates the extent of its dashboard.
 * It uses the same lookups as the move reducer: a missing dashboard or widget returns the copied
 * state unchanged.
 */
using System.Linq;

using BelnoVia.Redux.Actions;
using BelnoVia.Redux.Reducers.Workspaces;
using BelnoVia.Redux.State;

namespace BelnoVia.Redux.Reducers.WidgetWrapper
{
    public class ResizeWidgetsReducer : GeneralModuleUi.Redux.AbstractReducer<ReduxState, ResizeWidgetAction>
    {
        protected override ReduxState ExecuteReducer(ReduxState state, ResizeWidgetAction action)
        {
            var newState = state.Copy();
            newState.WorkspaceState = newState.WorkspaceState.Copy();
            var dashboardIndex = newState.WorkspaceState.Dashboards.FindIndex(dashboard => dashboard.Id == action.Id.DashboardId);
            if(dashboardIndex < 0) return newState;
            var dashboard = newState.WorkspaceState.Dashboards[dashboardIndex];
            // SingleOrDefault throws if more than one widget has the action's id.
            var widget = dashboard.WidgetList.SingleOrDefault(widgetL => Equals(widgetL.WidgetWrapperId, action.Id));
            if(widget == null) return newState;
            var newWidget = widget.Copy();
            newWidget.Width = action.Width;
            newWidget.Height = action.Height;
            var newDashboard = dashboard.Copy();
            newDashboard.WidgetList = newDashboard.WidgetList.Replace(widget, newWidget);
            // Called after the resized widget is in the list, so the extent reflects its new size.
            newDashboard = DashboardExtentCalculator.WithCalculatedExtent(newDashboard);
            newState.WorkspaceState.Dashboards = newState.WorkspaceState.Dashboards.SetItem(dashboardIndex, newDashboard);
            return newState;
        }
    }
}
