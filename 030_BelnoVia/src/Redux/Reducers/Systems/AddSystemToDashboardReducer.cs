/*
 * Places a system widget on a dashboard chosen by id or, for id -1, on the selected one. The new
 * wrapper is offset from the saved scroll position by one step per existing widget and stacked
 * above all others. Its content holder is added to AllWidgetList unless one with the same id
 * exists, and the dashboard's extent is then recalculated.
 */
using System.Linq;
using BelnoVia.Redux.Actions;
using BelnoVia.Redux.Reducers.Workspaces;
using BelnoVia.Redux.State;
using GeneralModuleUi.Dto;
using GeneralModuleUi.Redux;

namespace BelnoVia.Redux.Reducers.Systems
{
    public class AddSystemToDashboardReducer : AbstractReducer<ReduxState, AddSystemToDashboardAction>
    {
        /// <summary>
        /// Step that GetWidgetOffset multiplies by the widget count.
        /// </summary>
        private const int GridSize = 10;

        protected override ReduxState ExecuteReducer(ReduxState state, AddSystemToDashboardAction action)
        {
            var newState = state.Copy();
            newState.WorkspaceState = newState.WorkspaceState.Copy();
            
            // An id that matches no dashboard makes Find return null, and IndexOf then gives -1.
            var dashboardIndex = action.DashboardId == -1 
                ? newState.WorkspaceState.SelectedDashboardIndex 
                : newState.WorkspaceState.Dashboards.IndexOf(newState.WorkspaceState.Dashboards.Find(dashboard => dashboard.Id == action.DashboardId));
            
            // Offset and z-index are read from the incoming state, whose dashboard still holds the
            // same widgets as in newState at this point.
            int trackWidgetOffset = GetWidgetOffset(state, dashboardIndex);
            // Both coordinates add the same offset to the scroll position truncated to int; with 3
            // widgets and scroll (120.7, 45.2) the offset is 40 and the position is (160, 85).
            // Z-index is one above the highest on the dashboard, or 0 when it is empty; z-indexes
            // 0, 2 and 5 give 6.
            var widgetState = new WidgetWrapperState(
                new WidgetWrapperId(newState.WorkspaceState.Dashboards[dashboardIndex].Id, action.Id,action.ParentScrollDisabled),
                action.Selected.Id.Name,
                trackWidgetOffset + (int)newState.AppWindow.ScrollHorizontalOffset,
                trackWidgetOffset + (int)newState.AppWindow.ScrollVerticalOffset,
                state.WorkspaceState.Dashboards[dashboardIndex].WidgetList.Count == 0
                    ? 0
                    : state.WorkspaceState.Dashboards[dashboardIndex].WidgetList.Max(w => w.WidgetZIndex) + 1,
                double.NaN,
                double.NaN,
                action.Content,
                action.Selected);
            
            // Adding the same system twice reuses the existing AllWidgetList holder, so both
            // wrappers share one entry there.
            AddWidgetContentToAllWidgetList(state, action, newState, widgetState);

            var result = newState.WorkspaceState.Dashboards[dashboardIndex].Copy();
            result.WidgetList = result.WidgetList.Add(widgetState);
            // Recalculates width and height from the widgets now on the dashboard, including the
            // new one.
            result = DashboardExtentCalculator.WithCalculatedExtent(result);
            newState.WorkspaceState.Dashboards = newState.WorkspaceState.Dashboards.SetItem(dashboardIndex, result);
            return newState;
        }

        /// <summary>
        /// Count times step plus one step: 0 widgets give 10 and 3 widgets give 40.
        /// </summary>
        private int GetWidgetOffset(ReduxState state, int dashboardIndex)
        => state.WorkspaceState.Dashboards[dashboardIndex].WidgetList.Count * GridSize + GridSize;


        private void AddWidgetContentToAllWidgetList(ReduxState state, AddSystemToDashboardAction action, ReduxState newState, WidgetWrapperState widgetState)
        {
            var widgetContent = state
                .WorkspaceState
                .AllWidgetList
                .SingleOrDefault(widget => widget.Id.Equals(action.Id));

            if (widgetContent == null)
                newState.WorkspaceState.AllWidgetList =
                    newState.WorkspaceState.AllWidgetList.Add(new WidgetHolderItem(widgetState.WidgetWrapperId.WidgetId,
                        widgetState.Content));
        }
    }
}
