/*
 * Stores a SearchComPortsAction's port list in the dialog state. It copies the root state, then
 * DialogState, before writing, so the incoming state's DialogState object is not changed.
 */
using AbstractReducer = GeneralModuleUi.Redux.AbstractReducer<BelnoVia.Redux.State.ReduxState, BelnoVia.Redux.Actions.SearchComPortsAction>;
using BelnoVia.Redux.Actions;
using BelnoVia.Redux.State;

namespace BelnoVia.Redux.Reducers.Dialog;

public class SearchComPortsReducer : AbstractReducer
{
    protected override ReduxState ExecuteReducer(ReduxState state, SearchComPortsAction action)
    {
        var newState = state.Copy();

        // Without this copy, the write below would land on the DialogState instance shared with
        // the previous state.
        newState.DialogState = newState.DialogState.Copy();
        newState.DialogState.ComPorts = action.ComPorts;

        return newState;
    }
}
