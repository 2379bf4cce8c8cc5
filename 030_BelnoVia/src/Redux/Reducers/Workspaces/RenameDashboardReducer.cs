/*
 * Renames the currently selected dashboard to the action's new name, keeping its widgets, id and
 * size. Only the selected index decides which dashboard is renamed; the action's item is not
 * consulted.
 */
using BelnoVia.Dto;
using BelnoVia.Redux.Actions;
using BelnoVia.Redux.State;
using BelnoVia.Utils;

namespace BelnoVia.Redux.Reducers.Workspaces
{
    public class RenameDashboardReducer : GeneralModuleUi.Redux.AbstractReducer<ReduxState, RenameItemAction<DashboardModel>>
    {
        protected override ReduxState ExecuteReducer(ReduxState state, RenameItemAction<DashboardModel> action)
        {
            ReduxState newState = state.Copy();
            newState.WorkspaceState = newState.WorkspaceState.Copy();

            var dashboard = newState.WorkspaceState.Dashboards[newState.WorkspaceState.SelectedDashboardIndex];
            var newDashboard = new DashboardState(action.NewName, dashboard.WidgetList, dashboard.Id, dashboard.Width, dashboard.Height);
            // Replace swaps the first dashboard equal to the selected one for the renamed one.
            newState.WorkspaceState.Dashboards = newState.WorkspaceState.Dashboards.Replace(dashboard, newDashboard);
            return newState;
        }
    }
}
