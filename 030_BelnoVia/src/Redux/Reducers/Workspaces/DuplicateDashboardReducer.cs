/*
 * Duplicates the selected dashboard and inserts the copy, named from the action header, right
 * after the selected one. Each widget is recreated with its id moved to the action's dashboard id.
 * GetNewWidgetList is a lazy iterator that ToImmutableList consumes while the dashboard is built,
 * so it reads the selected dashboard before the insertion shifts indexes.
 */
using BelnoVia.Redux.Actions;
using BelnoVia.Redux.State;

using System.Collections.Generic;
using System.Collections.Immutable;

namespace BelnoVia.Redux.Reducers.Workspaces
{
    public class DuplicateDashboardReducer : GeneralModuleUi.Redux.AbstractReducer<ReduxState, DuplicateDashboardAction>
    {
        protected override ReduxState ExecuteReducer(ReduxState state, DuplicateDashboardAction action)
        {
            ReduxState newState = state.Copy();
            newState.WorkspaceState = newState.WorkspaceState.Copy();
            
            DashboardState newDashboard = DashboardExtentCalculator.WithCalculatedExtent(new DashboardState(action.DashboardHeader, GetNewWidgetList(newState, action).ToImmutableList(), action.DashboardId));
            
            // With dashboards at 0, 1 and 2 and index 1 selected, the copy lands at index 2 and
            // the old index 2 moves to 3. The selected index itself is left as is.
            newState.WorkspaceState.Dashboards =
                newState.WorkspaceState.Dashboards.Insert(newState.WorkspaceState.SelectedDashboardIndex+1, newDashboard);

            return newState;
        }

        private IEnumerable<WidgetWrapperState> GetNewWidgetList(ReduxState newState, DuplicateDashboardAction action)
        {
            foreach (var originalWidget in newState.WorkspaceState.Dashboards[newState.WorkspaceState.SelectedDashboardIndex].WidgetList)
            {
                // The widget id is copied and only the dashboard id differs, so both dashboards
                // hold widgets with the same inner widget id.
                var newId = new GeneralModuleUi.Dto.WidgetWrapperId(action.DashboardId, originalWidget.WidgetWrapperId.WidgetId.Copy(), originalWidget.WidgetWrapperId.ParentScrollingDisabled);
                yield return new WidgetWrapperState(newId, originalWidget.OriginalLabel, 
                    originalWidget.Left, originalWidget.Top, 
                    originalWidget.WidgetZIndex, originalWidget.Width,
                    originalWidget.Height, originalWidget.Content,
                    originalWidget.RelatedSystem
                    );
            }
        }
    }
}
