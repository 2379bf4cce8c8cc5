using System.Collections.Immutable;
using LorsaLix.Dtos;

namespace BelnoVia.Redux.State;

/// <summary>
/// Dashboard state.
/// </summary>
public class DashboardState : AbstractCopy<DashboardState>
{
    /// <summary>
    /// Dashboard name.
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// Dashboard identifier.
    /// </summary>
    public long Id { get; set; }

    /// <summary>
    /// Dashboard width.
    /// </summary>
    public double Width { get; set; }

    /// <summary>
    /// Dashboard height.
    /// </summary>
    public double Height { get; set; }

    /// <summary>
    /// List of widgets associated with this dashboard.
    /// </summary>
    public ImmutableList<WidgetWrapperState> WidgetList { get; set; }

    /// <summary>
    /// Width and height default to NaN, which marks a dashboard with no stored size, so callers can
    /// omit them; DashboardModel receives the NaN as is.
    /// </summary>
    public DashboardState(string name, ImmutableList<WidgetWrapperState> widgetList, long id, double width = double.NaN, double height = double.NaN)
    {
        Name = name;
        WidgetList = widgetList;
        Id = id;
        Width = width;
        Height = height;
    }
}
