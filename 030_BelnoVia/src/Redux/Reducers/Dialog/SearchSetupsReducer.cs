/*
 * Stores the action's setups list in DialogState.Setups. It writes into a copied DialogState on a
 * copied root, leaving the earlier state unchanged.
 */
using GeneralModuleUi.Redux;
using BelnoVia.Redux.Actions;
using BelnoVia.Redux.State;

namespace BelnoVia.Redux.Reducers.Dialog;

public class SearchSetupsReducer : AbstractReducer<ReduxState, SearchSetupsAction>
{
    protected override ReduxState ExecuteReducer(ReduxState state, SearchSetupsAction action)
    {
        var newState = state.Copy();

        newState.DialogState = newState.DialogState.Copy();
        newState.DialogState.Setups = action.Setups;

        return newState;
    }
}
