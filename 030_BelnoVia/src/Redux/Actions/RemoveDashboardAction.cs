/*
 * Redux action removing a dashboard by its int position, held in a public field rather than by id.
 */
namespace BelnoVia.Redux.Actions;

using global::Redux;

public class RemoveDashboardAction : IAction
{
    public int Index;

    public RemoveDashboardAction(int index)
    {
        Index = index;
    }
}
