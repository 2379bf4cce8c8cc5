/*
 * Redux action carrying a product list; the constructor stores the given IList reference as is.
 */
using System.Collections.Generic;
using EvmeVo.Dtos;

namespace BelnoVia.Redux.Actions;

public class RefreshProductsAction : global::Redux.IAction
{
    public RefreshProductsAction(IList<ProductItemState> products)
    {
        Products = products;
    }

    public IList<ProductItemState> Products { get; set; }
}
