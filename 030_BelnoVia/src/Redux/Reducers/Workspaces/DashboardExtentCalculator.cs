/*
 * Computes a dashboard's width and height from its widgets: the furthest right and bottom edges
 * plus a margin, rounded up to the grid. A null dashboard gives null, and an empty one gets NaN
 * extents.
 */
using System;
using System.Linq;
using BelnoVia.Redux.State;

namespace BelnoVia.Redux.Reducers.Workspaces
{
    public static class DashboardExtentCalculator
    {
        private const double Margin = 20;
        private const double GridSize = 10;

        public static DashboardState WithCalculatedExtent(DashboardState? dashboard)
        {
            if (dashboard == null)
                return null;
            if (dashboard.WidgetList == null || dashboard.WidgetList.Count == 0)
                return new DashboardState(dashboard.Name, dashboard.WidgetList, dashboard.Id, double.NaN, double.NaN);

            // The right edge is Left plus Width, with NaN, infinite or negative widths counted as
            // 0; a widget at Left 105 with NaN width gives 105, plus 20 is 125, rounded up to 130.
            var calculatedWidth = dashboard.WidgetList.Max(widget => widget.Left + Normalize(widget.Width));
            var calculatedHeight = dashboard.WidgetList.Max(widget => widget.Top + Normalize(widget.Height));
            
            return new DashboardState(
                dashboard.Name,
                dashboard.WidgetList,
                dashboard.Id,
                RoundUpToGrid(calculatedWidth + Margin),
                RoundUpToGrid(calculatedHeight + Margin));
        }

        private static double Normalize(double value)
            => double.IsNaN(value) || double.IsInfinity(value) ? 0 : Math.Max(0, value);

        private static double RoundUpToGrid(double value)
            => Math.Ceiling(value / GridSize) * GridSize;
    }
}
