/*
 * Sets the error type of the listed electronic whose id matches the action's. It returns the
 * incoming state object itself when no item matches or the error type already equals the action's.
 */
using System.Linq;

using BelnoVia.Redux.Actions;
using BelnoVia.Redux.State;

namespace BelnoVia.Redux.Reducers.Electronics
{
    public class ChangeElectronicErrorReducer : GeneralModuleUi.Redux.AbstractReducer<ReduxState, ChangeElectronicError>
    {
        protected override ReduxState ExecuteReducer(ReduxState state, ChangeElectronicError action)
        {
            var newState = state.Copy();

            // SingleOrDefault throws if more than one listed item carries the id.
            var targetElectronic =
                newState.ToolboxState.Electronics.List.SingleOrDefault(ele => ele.Id.Equals(action.ElectronicId));
            
            var newElectronic = targetElectronic?.Copy();
            if(newElectronic is null || newElectronic.ErrorType.Equals(action.ErrorType)) return state;

            // The change is made on the copy, and Replace swaps that copy in for the original item
            // in a new list.
            newElectronic.ErrorType = action.ErrorType;
            newState.ToolboxState.Electronics.List = state.ToolboxState.Electronics.List.Replace(targetElectronic, newElectronic);
            return newState;
        }
    }
}
