/*
 * Payload-free Redux action handled by ToggleCollapseProductsReducer, which flips the products
 * section's expanded state.
 */
namespace BelnoVia.Redux.Actions;

public class ToggleProductCollapseAction : global::Redux.IAction
{
}
