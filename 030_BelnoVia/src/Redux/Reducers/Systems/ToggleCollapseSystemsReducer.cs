/*
 * Flips whether the systems section of the toolbox is expanded. If the toolbox itself is
 * collapsed, it is also expanded, using the same values CollapseToolboxReducer uses when it
 * expands.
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

            copiedState.ToolboxState.Systems.Expanded = !state.ToolboxState.Systems.Expanded;
            
            if (!state.ToolboxState.ToolboxProperties.Expanded)
            {
                copiedState.ToolboxState.ToolboxProperties = new ToolboxPropertiesState(240, true);
            }
            return copiedState;
        }
    }
}
