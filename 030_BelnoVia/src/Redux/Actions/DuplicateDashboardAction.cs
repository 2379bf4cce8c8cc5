/*
 * Redux action asking to duplicate a dashboard, carrying a header and the long dashboard
 * identifier.
 */
namespace BelnoVia.Redux.Actions;

using global::Redux;

public class DuplicateDashboardAction : IAction
{
    public string DashboardHeader { get; set; }

    public long DashboardId { get; set; }

    public DuplicateDashboardAction(string dashboardHeader, long dashboardId)
    {
        DashboardHeader = dashboardHeader;
        DashboardId = dashboardId;
    }
}
