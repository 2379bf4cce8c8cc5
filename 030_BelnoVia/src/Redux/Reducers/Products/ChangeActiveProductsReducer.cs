/*
 * Sets the selected product from the action and expands the systems section.
 */
using System;

using GeneralModuleUi.Redux;

using BelnoVia.Redux.Actions;
using BelnoVia.Redux.State;

namespace BelnoVia.Redux.Reducers.Products
{
    public class ChangeActiveProductsReducer : AbstractReducer<ReduxState, ProductChangedAction>
    {
        protected override ReduxState ExecuteReducer(ReduxState state, ProductChangedAction action)
        {
            // A null selection is accepted only when there are no products. The check comes before
            // any copying, so a rejected action leaves nothing half built.
            if (action.SelectedProduct == null && !state.ToolboxState.Products.List.IsEmpty)
            {
                throw new ArgumentNullException();
            }

            var newState = state.Copy();

            // Toolbox and Products are copied before Selected is set, so the assignment goes to
            // the copies.
            newState.ToolboxState = newState.ToolboxState.Copy();
            newState.ToolboxState.Products = newState.ToolboxState.Products.Copy();
            
            newState.ToolboxState.Products.Selected = action.SelectedProduct;
            
            newState.ToolboxState.Systems = newState.ToolboxState.Systems.Copy();
            newState.ToolboxState.Systems.Expanded = true;
            return newState;
        }
    }
}
