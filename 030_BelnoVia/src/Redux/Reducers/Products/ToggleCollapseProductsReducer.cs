/*
 * Flips the products section's expanded flag on a copied state; if the toolbox properties panel
 * was collapsed beforehand, it also replaces that panel with new values 240 and true and expands
 * the systems section.
 */
using GeneralModuleUi.Redux;
using BelnoVia.Redux.Actions;
using BelnoVia.Redux.State;

namespace BelnoVia.Redux.Reducers.Products;

public class ToggleCollapseProductsReducer : AbstractReducer<ReduxState, ToggleProductCollapseAction>
{
    protected override ReduxState ExecuteReducer(ReduxState state, ToggleProductCollapseAction action)
    {
        // ToolboxState and each section changed here are copied first, so the old state keeps its
        // own objects.
        var newState = state.Copy();
        newState.ToolboxState = newState.ToolboxState.Copy();
        newState.ToolboxState.Products = newState.ToolboxState.Products.Copy();

        newState.ToolboxState.Products.Expanded = !state.ToolboxState.Products.Expanded;

        // The check reads the old state, so it sees the panel before this action.
        if (!state.ToolboxState.ToolboxProperties.Expanded)
        {
            newState.ToolboxState.ToolboxProperties = new ToolboxPropertiesState(240, true);
            // Systems is copied before it is changed, matching the copies above.
            newState.ToolboxState.Systems = newState.ToolboxState.Systems.Copy();
            newState.ToolboxState.Systems.Expanded = true;
        }

        return newState;
    }
}
