/*
 * Flips the expanded flag of the electronics section in the toolbox. The toolbox state and its
 * electronics, products and systems sections are each copied before being written. If the toolbox
 * properties were collapsed, they are replaced with a new state built from 240 and true, and the
 * products and systems sections are set to expanded.
 */
using BelnoVia.Redux.Actions;
using BelnoVia.Redux.State;

namespace BelnoVia.Redux.Reducers.Electronics
{
    public class ToggleCollapseElectronicsReducer : GeneralModuleUi.Redux.AbstractReducer<ReduxState, ToggleElectronicsCollapseAction>
    {
        protected override ReduxState ExecuteReducer(ReduxState state, ToggleElectronicsCollapseAction action)
        {
            var newState = state.Copy();
            newState.ToolboxState = newState.ToolboxState.Copy();
            newState.ToolboxState.Electronics = newState.ToolboxState.Electronics.Copy();
            // The new flag is read from the incoming state, so it is the inverse of what the
            // caller passed in.
            newState.ToolboxState.Electronics.Expanded = !state.ToolboxState.Electronics.Expanded;
            
            // Products and systems are copied only in this branch, because only here are they
            // written.
            if (!state.ToolboxState.ToolboxProperties.Expanded)
            {
                newState.ToolboxState.ToolboxProperties = new ToolboxPropertiesState(240,true);
                newState.ToolboxState.Products = newState.ToolboxState.Products.Copy();
                newState.ToolboxState.Systems = newState.ToolboxState.Systems.Copy();
                newState.ToolboxState.Products.Expanded = true;
                newState.ToolboxState.Systems.Expanded = true;
            }

            return newState;
        }
    }
}
