/*
 * Redux action reporting the newly selected ProductItemState.
 */
using EvmeVo.Dtos;

namespace BelnoVia.Redux.Actions;

public class ProductChangedAction : global::Redux.IAction
{
    public ProductItemState SelectedProduct { get; set; }

    public ProductChangedAction(ProductItemState selectedProduct)
    {
        SelectedProduct = selectedProduct;
    }
}
