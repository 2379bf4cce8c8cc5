/*
 * Grows a dashboard's stored width and height toward a requested size and never shrinks them.
 */
using BelnoVia.Redux.Actions;
using BelnoVia.Redux.State;
using GeneralModuleUi.Redux;
using System;
using System.Linq;

namespace BelnoVia.Redux.Reducers.Workspaces
{
    public class ResizeDashboardReducer : AbstractReducer<ReduxState, ResizeDashboardAction>
    {
        protected override ReduxState ExecuteReducer(ReduxState state, ResizeDashboardAction action)
        {
            var newState = state.Copy();
            newState.WorkspaceState = newState.WorkspaceState.Copy();
            // Single throws if no dashboard, or several, have the action's id.
            var dashboardToChange = newState.WorkspaceState.Dashboards.Single(dashboard => dashboard.Id.Equals(action.Id));
            var expandedWidth = GetExpandedSize(dashboardToChange.Width, action.NewSize.Width);
            var expandedHeight = GetExpandedSize(dashboardToChange.Height, action.NewSize.Height);
            var updatedDashboard = new DashboardState(dashboardToChange.Name, dashboardToChange.WidgetList, dashboardToChange.Id, expandedWidth, expandedHeight);
            newState.WorkspaceState.Dashboards = newState.WorkspaceState.Dashboards.Replace(dashboardToChange, updatedDashboard);
            return newState;
        }

        /// <summary>
        /// A NaN current size takes the request as it is; otherwise the larger value wins, so
        /// current 800 and requested 600 stays 800. Width and height are handled separately.
        /// </summary>
        private static double GetExpandedSize(double currentSize, double requestedSize)
        {
            if (double.IsNaN(currentSize)) return requestedSize;
            return Math.Max(currentSize, requestedSize);
        }
    }
}
