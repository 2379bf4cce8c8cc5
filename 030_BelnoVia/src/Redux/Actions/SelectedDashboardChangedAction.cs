/*
 * Redux action giving the int index of the dashboard that is now selected.
 */
namespace BelnoVia.Redux.Actions;

using global::Redux;

public class SelectedDashboardChangedAction : IAction
{
    public int SelectedDashboardIndex { get; set; }

    public SelectedDashboardChangedAction(int selectedDashboardIndex)
    {
        SelectedDashboardIndex = selectedDashboardIndex;
    }
}
