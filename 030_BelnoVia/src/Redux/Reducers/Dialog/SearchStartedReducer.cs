/*
 * Writes the action's search-finished flag into DialogState.IsSearchFinished. The root and
 * DialogState are copied first, so the DialogState held by the previous state keeps its old flag.
 */
using GeneralModuleUi.Redux;
using BelnoVia.Redux.Actions;
using BelnoVia.Redux.State;
using ReduxState = BelnoVia.Redux.State.ReduxState;

namespace BelnoVia.Redux.Reducers.Dialog;

public class SearchStartedReducer : AbstractReducer<ReduxState, IsSearchFinishedChangedAction>
{
    protected override ReduxState ExecuteReducer(ReduxState state, IsSearchFinishedChangedAction action)
    {
        var newState = state.Copy();

        newState.DialogState = newState.DialogState.Copy();
        newState.DialogState.IsSearchFinished = action.IsSearchFinished;

        return newState;
    }
}
