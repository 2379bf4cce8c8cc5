using System.Collections.Immutable;
using LorsaLix.Dtos;

namespace BelnoVia.Redux.State;

/// <summary>
/// Workspace component state.
/// </summary>
public class WorkspaceState : AbstractCopy<WorkspaceState>
{
    /// <summary>
    /// Dashboards list stored with workspace.
    /// </summary>
    public ImmutableList<DashboardState> Dashboards { get; set; }

    /// <summary>
    /// List of all associated widgets.
    /// </summary>
    public ImmutableList<WidgetHolderItem> AllWidgetList { get; set; }

    /// <summary>
    /// Selected dashboard.
    /// </summary>
    public int SelectedDashboardIndex { get; set; }

    /// <summary>
    /// System ids of the Properties widgets that show an electronic's properties (any other shows a product's).
    /// </summary>
    public static class WidgetDefaultIds
    {
        public const long Properties = 0x0BB9;
        public const long MobilePropertiesCopy = 0x0BBD;
    }

    /// <summary>
    /// SelectedDashboardIndex is a position in Dashboards, not a dashboard Id, and it is passed to
    /// WorkspaceContainerModel unchanged.
    /// </summary>
    public WorkspaceState(ImmutableList<DashboardState> dashboard, ImmutableList<WidgetHolderItem> allWidgetList, int selectedDashboardIndex)
    {
        Dashboards = dashboard;
        AllWidgetList = allWidgetList;
        SelectedDashboardIndex = selectedDashboardIndex;
    }
}
