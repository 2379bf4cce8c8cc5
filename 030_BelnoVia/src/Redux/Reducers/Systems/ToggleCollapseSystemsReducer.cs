/*
 * Flips the systems section's expanded flag in a copied state. When the toolbox properties section
 * was not expanded, it also gets a new ToolboxPropertiesState built with 240 and true.
 */
using BelnoVia.Redux.Actions;
using BelnoVia.Redux.State;
using GeneralModuleUi.Redux;

namespace BelnoVia.Redux.Reducers.Systems
{
    public class ToggleCollapseSystemsReducer : AbstractReducer<ReduxState, SystemsToggleCollapseAction>
    {
        protected override ReduxState ExecuteReducer(ReduxState state, SystemsToggleCollapseAction action)
        {
            var copiedState = state.Copy();
            copiedState.ToolboxState = copiedState.ToolboxState.Copy();

            // Systems is copied before it changes, so the earlier state keeps its own objects.
            copiedState.ToolboxState.Systems = copiedState.ToolboxState.Systems.Copy();
            // The flip reads the incoming state, so the result is always the opposite of the
            // previous value.
            copiedState.ToolboxState.Systems.Expanded = !state.ToolboxState.Systems.Expanded;
            
            // This runs whether systems is being opened or closed.
            if (!state.ToolboxState.ToolboxProperties.Expanded)
            {
                copiedState.ToolboxState.ToolboxProperties = new ToolboxPropertiesState(240, true);
            }
            return copiedState;
        }
    }
}
