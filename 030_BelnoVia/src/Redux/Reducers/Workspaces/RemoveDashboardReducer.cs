/*
 * Removes the dashboard at the action's index but never leaves the workspace without a dashboard.
 */
using System.Collections.Immutable;

using BelnoVia.Redux.Actions;
using BelnoVia.Redux.State;
using BelnoVia.Resources.Localization;
using BelnoVia.Utils;

namespace BelnoVia.Redux.Reducers.Workspaces
{
    public class RemoveDashboardReducer : GeneralModuleUi.Redux.AbstractReducer<ReduxState, RemoveDashboardAction>
    {
        protected override ReduxState ExecuteReducer(ReduxState state, RemoveDashboardAction action)
        {
            ReduxState newState = state.Copy();
            newState.WorkspaceState = newState.WorkspaceState.Copy();
            // When only one dashboard is left, it is swapped for a fresh empty one with a new id.
            // Its name comes from the localized resource, or is empty when that is null. The
            // action's index is not used and the selected index is not changed.
            if (newState.WorkspaceState.Dashboards.Count == 1)
            {
                newState.WorkspaceState.Dashboards = ImmutableList.Create(
                    new DashboardState(Localization.Dashboard ?? "", ImmutableList<WidgetWrapperState>.Empty,
                    NamingUtils.GetNewDashboardId())
                );
                
                return newState;
            }
            // RemoveAt throws for an index outside the list. After the removal, the selection goes
            // back to the first dashboard.
            newState.WorkspaceState.Dashboards = newState.WorkspaceState.Dashboards.RemoveAt(action.Index);
            newState.WorkspaceState.SelectedDashboardIndex = 0;
            return newState;
        }
    }
}
