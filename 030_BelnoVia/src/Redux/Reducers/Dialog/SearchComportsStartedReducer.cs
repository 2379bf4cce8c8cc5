/*
 * Records whether the COM port search has finished by writing the action's flag into
 * DialogState.IsComportSearchFinished. It first copies the root state and then DialogState, so the
 * previous DialogState object stays unchanged.
 */
using GeneralModuleUi.Redux;
using BelnoVia.Redux.Actions;
using BelnoVia.Redux.State;

namespace BelnoVia.Redux.Reducers.Dialog;

public class SearchComportsStartedReducer : AbstractReducer<ReduxState, IsSearchComPortsFinishedChangedAction>
{
    protected override ReduxState ExecuteReducer(ReduxState state, IsSearchComPortsFinishedChangedAction action)
    {
        var newState = state.Copy();

        newState.DialogState = newState.DialogState.Copy();
        newState.DialogState.IsComportSearchFinished = action.IsSearchFinished;

        return newState;
    }
}
