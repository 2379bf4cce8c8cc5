/*
 * Stores the Ethernet device list from the action in DialogState.EthernetDevices. It writes into a
 * fresh DialogState copy on a copied root, so the earlier state is left unchanged.
 */
using GeneralModuleUi.Redux;
using BelnoVia.Redux.Actions;
using BelnoVia.Redux.State;

namespace BelnoVia.Redux.Reducers.Dialog;

public class SearchEthernetDevicesReducer : AbstractReducer<ReduxState, SearchEthernetDevicesAction>
{
    protected override ReduxState ExecuteReducer(ReduxState state, SearchEthernetDevicesAction action)
    {
        var newState = state.Copy();

        newState.DialogState = newState.DialogState.Copy();
        newState.DialogState.EthernetDevices = action.EthernetDevices;

        return newState;
    }
}
