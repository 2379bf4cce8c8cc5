/*
 * Selects a dashboard by index, copying the state only when the index lies within the dashboard
 * list.
 */
using BelnoVia.Redux.Actions;
using BelnoVia.Redux.State;
using GeneralModuleUi.Redux;

namespace BelnoVia.Redux.Reducers.Workspaces
{
    public class ChangeActiveDashboardReducer : AbstractReducer<ReduxState, SelectedDashboardChangedAction>
    {
        protected override ReduxState ExecuteReducer(ReduxState state, SelectedDashboardChangedAction action)
        {
            if (action.SelectedDashboardIndex >= 0 &&
                action.SelectedDashboardIndex < state.WorkspaceState.Dashboards.Count)
            {
                var newState = state.Copy();
                newState.WorkspaceState = newState.WorkspaceState.Copy();
                newState.WorkspaceState.SelectedDashboardIndex =
                    action.SelectedDashboardIndex;
                return newState;
            }

            // An out-of-range index, such as -1 or Count, returns the incoming state object
            // itself, unchanged.
            return state;
        }
    }
}
