/*
 * Toggles the toolbox between collapsed and expanded, based on its current Expanded flag.
 */
using BelnoVia.Redux.Actions;
using BelnoVia.Redux.State;
using GeneralModuleUi.Redux;

namespace BelnoVia.Redux.Reducers.Toolbox
{
    public class CollapseToolboxReducer : AbstractReducer<ReduxState, CollapseToolboxAction>
    {
        protected override ReduxState ExecuteReducer(ReduxState state, CollapseToolboxAction action)
        {
            var copiedState = state.Copy();
            copiedState.ToolboxState = copiedState.ToolboxState.Copy();
            
            // Collapsing also closes the electronics, products and systems sections, each copied
            // before its flag is cleared; expanding leaves those flags as they are, so after a
            // collapse the sections stay closed when the toolbox reopens.
            if (state.ToolboxState.ToolboxProperties.Expanded)
            {
                // 40 with false when collapsed and 240 with true when expanded;
                // ToggleCollapseSystemsReducer uses the same expanded values.
                copiedState.ToolboxState.ToolboxProperties = new ToolboxPropertiesState(40, false);
                copiedState.ToolboxState.Electronics = copiedState.ToolboxState.Electronics.Copy();
                copiedState.ToolboxState.Products = copiedState.ToolboxState.Products.Copy();
                copiedState.ToolboxState.Systems = copiedState.ToolboxState.Systems.Copy();
                copiedState.ToolboxState.Products.Expanded = false;
                copiedState.ToolboxState.Electronics.Expanded = false;
                copiedState.ToolboxState.Systems.Expanded = false;
            }
            else
            {
                copiedState.ToolboxState.ToolboxProperties = new ToolboxPropertiesState(240, true);
            }
            return copiedState;
        }
    }
}
