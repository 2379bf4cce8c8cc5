/*
 * Redux action asking to add a dashboard with the given header text and long identifier.
 */
namespace BelnoVia.Redux.Actions;

using global::Redux;

public class AddDashboardAction : IAction
{
    public string DashboardHeader { get; set; }

    public long DashboardId { get; set; }

    public AddDashboardAction(string dashboardHeader, long dashboardId)
    {
        DashboardHeader = dashboardHeader;
        DashboardId = dashboardId;
    }
}
