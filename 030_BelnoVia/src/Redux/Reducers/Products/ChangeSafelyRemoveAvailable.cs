/*
 * Sets the safely-remove flag of one product in the toolbox product list. The product is found by
 * equality with the action's product. If no product matches, or its flag already equals the
 * requested value, the original state object is returned unchanged. Otherwise every product is
 * copied, the matching copy gets the new flag, and the copies become the new immutable product
 * list.
 */
using System.Collections.Immutable;
using System.Linq;

using EvmeVo.Dtos;

using LorsaLix.Dtos;

using GeneralModuleUi.Redux;

using BelnoVia.Redux.Actions;
using BelnoVia.Redux.State;

namespace BelnoVia.Redux.Reducers.Products
{
    public class ChangeSafelyRemoveAvailable : AbstractReducer<ReduxState, SafelyRemoveAvailableChanged>
    {
        protected override ReduxState ExecuteReducer(ReduxState state, SafelyRemoveAvailableChanged action)
        {
            var newState = state.Copy();

            newState.ToolboxState = newState.ToolboxState.Copy();
            newState.ToolboxState.Products = newState.ToolboxState.Products.Copy();

            var productListIndex = newState.ToolboxState.Products.List.FindIndex(pr => Equals(pr, action.Product));
            if (productListIndex < 0)
            {
                // The copies made above are discarded, and the caller gets back the very same
                // state instance.
                return state;
            }
            // Every product is copied, not just the target, so the new list shares no product
            // objects with the old one.
            var productListAfterUpdate = newState.ToolboxState.Products.List.Select(product => product.Copy()).ToList();
            if (productListAfterUpdate[productListIndex].IsSafelyRemoveAvailable != action.IsSafelyRemoveAvailable)
            {
                productListAfterUpdate[productListIndex].IsSafelyRemoveAvailable = action.IsSafelyRemoveAvailable;
                newState.ToolboxState.Products.List = ImmutableList.ToImmutableList(productListAfterUpdate);
                return newState;
            }

            return state;
        }
    }
}
