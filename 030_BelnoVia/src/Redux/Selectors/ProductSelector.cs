/*
 * Builds the product panel model from the toolbox state: the product list, its selection and its
 * own expanded flag, plus header styling that follows the expanded flag of the whole toolbox.
 */
using BelnoVia.Mvvm.Models;
using BelnoVia.Redux.State;

namespace BelnoVia.Redux.Selectors;

public class ProductSelector : AbstractSelector, IProductSelector
{
    /// <param name="state">Application state</param>
    public ProductModel SelectModel(ReduxState state)
    {
        // Example: a collapsed toolbox gives orientation 90.0, shadow Depth0, a 3-unit bottom
        // border and padding 10,9,10,0. An expanded one gives 0.0, Depth1, no border and padding
        // 8.
        bool expanded = state.ToolboxState.ToolboxProperties.Expanded;

        return new ProductModel(state.ToolboxState.Products.List,
            state.ToolboxState.Products.Expanded,
            BooleanToCollapseIconDownRight(state.ToolboxState.Products.Expanded),
            state.ToolboxState.Products.Selected,
            expanded,
            BooleanToDoubleOrientation(expanded),
            BooleanToStringHeaderShadow(expanded),
            BooleanToHeaderBoderThickness(expanded),
            BooleanToHeaderPaddingThickness(expanded));
    }
}
