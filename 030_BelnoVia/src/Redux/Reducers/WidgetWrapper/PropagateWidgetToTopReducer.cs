/*
 * Brings one widget to the front of its dashboard by giving it a z-index one above the highest one
 * there. The dashboard and widget are looked up as in the move and resize reducers. The dashboard
 * and workspace are then rebuilt through their constructors around the new widget list.
 */
using System.Linq;

using BelnoVia.Redux.Actions;
using BelnoVia.Redux.State;
using BelnoVia.Utils;

namespace BelnoVia.Redux.Reducers.WidgetWrapper
{
    public class PropagateWidgetToTopReducer : GeneralModuleUi.Redux.AbstractReducer<ReduxState, PropagateWidgetToTopAction>
    {
        protected override ReduxState ExecuteReducer(ReduxState state, PropagateWidgetToTopAction action)
        {
            var newState = state.Copy();
            newState.WorkspaceState = newState.WorkspaceState.Copy();

            var dashboardIndex = newState.WorkspaceState.Dashboards.FindIndex(dashboard => dashboard.Id == action.Id.DashboardId);
            if(dashboardIndex < 0) return newState;
            var dashboard = newState.WorkspaceState.Dashboards[dashboardIndex];
            var widgetList = dashboard.WidgetList;
            var widget = widgetList.SingleOrDefault(w => Equals(w.WidgetWrapperId, action.Id));
            if(widget == null) return newState;
            // The list contains the widget, so Max never sees an empty list.
            var maxZindex = widgetList.Max(w => w.WidgetZIndex);
            // A widget already at the top is left unchanged, including one tied for the highest
            // z-index. With z-indexes 1, 3 and 5, the widget at 3 moves to 6.
            if(widget.WidgetZIndex == maxZindex) return newState;
            var replaceWidget = new WidgetWrapperState(widget.WidgetWrapperId, widget.OriginalLabel, widget.Left, widget.Top, maxZindex+1, widget.Width, widget.Height, widget.Content, widget.RelatedSystem);
            var newWidgetList = widgetList.Replace(widget,replaceWidget);
            var newDashboard = new DashboardState(dashboard.Name, newWidgetList, dashboard.Id, dashboard.Width, dashboard.Height);
            var newDashboards = newState.WorkspaceState.Dashboards.SetItem(dashboardIndex, newDashboard);
            // The workspace is rebuilt with the new dashboards, carrying over its widget list and
            // selected index.
            newState.WorkspaceState = new WorkspaceState(newDashboards, newState.WorkspaceState.AllWidgetList, newState.WorkspaceState.SelectedDashboardIndex);
            return newState;
        }
    }
}
