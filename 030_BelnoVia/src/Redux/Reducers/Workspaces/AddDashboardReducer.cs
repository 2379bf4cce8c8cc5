/*
 * Appends a new dashboard with the action's header and id, no widgets and NaN width and height,
 * then selects it.
 */
using BelnoVia.Redux.Actions;
using BelnoVia.Redux.State;
using GeneralModuleUi.Redux;
using System.Collections.Immutable;

namespace BelnoVia.Redux.Reducers.Workspaces
{
    public class AddDashboardReducer : AbstractReducer<ReduxState, AddDashboardAction>
    {
        protected override ReduxState ExecuteReducer(ReduxState state, AddDashboardAction action)
        {
            var newReduxState = state.Copy();
            newReduxState.WorkspaceState = newReduxState.WorkspaceState.Copy();
            var emptyList = ImmutableList<WidgetWrapperState>.Empty;
            // NaN is the same extent DashboardExtentCalculator gives an empty dashboard, and
            // ResizeDashboardReducer replaces a NaN size outright.
            newReduxState.WorkspaceState.Dashboards = newReduxState.WorkspaceState.Dashboards.Add(
                new DashboardState(
                    action.DashboardHeader,
                    emptyList,
                    action.DashboardId,
                    double.NaN,
                    double.NaN
                ));

            // The new dashboard is last, so its index is Count - 1; with two dashboards already
            // present it becomes 2.
            newReduxState.WorkspaceState.SelectedDashboardIndex =
                newReduxState.WorkspaceState.Dashboards.Count - 1;

            return newReduxState;
        }
    }
}
