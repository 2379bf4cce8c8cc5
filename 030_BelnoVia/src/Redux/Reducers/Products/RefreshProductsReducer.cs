/*
 * Replaces the toolbox product list with the action's products, then picks a selection that fits
 * the new list.
 */
using System.Collections.Immutable;
using System.Linq;

using GeneralModuleUi.Redux;

using BelnoVia.Redux.Actions;
using BelnoVia.Redux.State;
using EvmeVo.Dtos;

namespace BelnoVia.Redux.Reducers.Products
{
    public class RefreshProductsReducer : AbstractReducer<ReduxState, RefreshProductsAction>
    {
        protected override ReduxState ExecuteReducer(ReduxState state, RefreshProductsAction action)
        {
            var newState = state.Copy();
            newState.ToolboxState = newState.ToolboxState.Copy();
            newState.ToolboxState.Products = newState.ToolboxState.Products.Copy();
            newState.ToolboxState.Products.List = ImmutableList.Create(action.Products.ToArray());

            ProductItemState? selectedProduct = newState.ToolboxState.Products.Selected;

            // There are three cases. An empty list clears the selection. If the old selection
            // equals a new entry, that entry becomes the selection. Otherwise the first product is
            // selected, which also happens when nothing was selected before.
            if (newState.ToolboxState.Products.List.IsEmpty)
            {
                newState.ToolboxState.Products.Selected = null;
            }
            else if (newState.ToolboxState.Products.List.Contains(selectedProduct))
            {
                // Taking the element from the new list rather than keeping the old object makes
                // Selected refer to the instance now in the list. Single throws if the new list
                // holds two equal products.
                newState.ToolboxState.Products.Selected =
                    newState.ToolboxState.Products.List.Single(product => product.Equals(selectedProduct)); //obsoliter selected skal roteres til den nu indsatte, med nye Ratedness
            }
            else
            {
                newState.ToolboxState.Products.Selected = newState.ToolboxState.Products.List.First();
            }
            return newState;
        }
    }
}
