/*
 * Selects the electronic item given by the action and expands the products and systems sections of
 * the toolbox.
 */
using BelnoVia.Redux.Actions;
using BelnoVia.Redux.State;

namespace BelnoVia.Redux.Reducers.Electronics
{
    public class ChangeActiveElectronicsReducer : GeneralModuleUi.Redux.AbstractReducer<ReduxState, ElectronicChangedAction>
    {
        protected override ReduxState ExecuteReducer(ReduxState state, ElectronicChangedAction action)
        {
            var newState = state.Copy();
            // Each nested level (ToolboxState, then Electronics, Products and Systems) is replaced
            // by its copy before a field on it is set, so the assignments below go to the copies.
            newState.ToolboxState = newState.ToolboxState.Copy();
            newState.ToolboxState.Electronics = newState.ToolboxState.Electronics.Copy();
            newState.ToolboxState.Products = newState.ToolboxState.Products.Copy();
            newState.ToolboxState.Systems = newState.ToolboxState.Systems.Copy();
            
            newState.ToolboxState.Electronics.Selected = action.SelectedElectronics;
            
            newState.ToolboxState.Products.Expanded = true;
            newState.ToolboxState.Systems.Expanded = true;
            
            return newState;
        }
    }
}
