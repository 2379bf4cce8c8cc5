using BelnoVia.Mvvm.Models;
using GeneralModuleUi.Dto;
using System.Windows;
using GeneralModuleUi.Mvvm.Platform;

namespace BelnoVia.Mvvm.ViewExecutors
{
    /// <summary>
    /// Each call takes the wrapper id so one executor can serve every widget wrapper.
    /// </summary>
    public interface IWidgetWrapperViewExecutor : IViewExecutor<WidgetWrapperModel>
    {
        /// <summary>
        /// Updates store with current position of widget wrapper and marks project as unsaved
        /// </summary>
        /// <param name="left">Distance from left edge of workspace to the left edge of the widget</param>
        /// <param name="top">Distance from upper edge of workspace to the top edge of the widget</param>
        void PositionChanged(double left, double top, WidgetWrapperId id);

        /// <summary>
        /// Updates store with current size of widget wrapper and marks project as unsaved
        /// </summary>
        /// <param name="width">Width of the widget</param>
        /// <param name="height">Height of the widget</param>
        void SizeChanged(double width, double height, WidgetWrapperId id);

        /// <summary>
        /// Removes widget from dashboard that contains it
        /// </summary>
        /// <param name="widgetWrapperId">Id of widget that needs to be removed</param>
        void CloseWidget(WidgetWrapperId widgetWrapperId);

        /// <summary>
        /// Resizes dashboard if widget is out of its bounds
        /// </summary>
        /// <param name="dashboardId">Id of dashboard that contains widget</param>
        /// <param name="newSize">New size of the dashboard</param>
        void ResizeDashboard(long dashboardId, Size newSize);

        /// <summary>
        /// Propagates clicked widget to front in z-axis
        /// </summary>
        /// <param name="widgetId">Id of widget that needs to be propagated to front</param>
        void PropagateWidgetToTop(WidgetWrapperId widgetId);
    }
}
