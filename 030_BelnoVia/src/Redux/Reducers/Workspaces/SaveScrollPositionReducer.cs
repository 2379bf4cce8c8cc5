/*
 * Stores the workspace scroll offsets in the window state; AddSystemToDashboardReducer adds them
 * to new widget positions, so new widgets are placed relative to the current scroll position.
 */
using BelnoVia.Redux.Actions;
using BelnoVia.Redux.State;
using GeneralModuleUi.Redux;

namespace BelnoVia.Redux.Reducers.Workspaces
{
    public class SaveScrollPositionReducer : AbstractReducer<ReduxState, SaveScrollPositionAction>
    {
        protected override ReduxState ExecuteReducer(ReduxState state, SaveScrollPositionAction action)
        {
            var copiedState = state.Copy();
            copiedState.AppWindow = copiedState.AppWindow.Copy();
            copiedState.AppWindow.ScrollHorizontalOffset = action.ScrollHorizontal;
            copiedState.AppWindow.ScrollVerticalOffset = action.ScrollVertical;

            return copiedState;
        }
    }
}
