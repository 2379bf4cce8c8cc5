/*
 * Redux action flagging whether safe removal is available for the given product, pairing the flag
 * with that ProductItemState.
 */
using EvmeVo.Dtos;

namespace BelnoVia.Redux.Actions;
using global::Redux;

public class SafelyRemoveAvailableChanged : IAction
{
    public bool IsSafelyRemoveAvailable { get; set; }

    public ProductItemState Product { get; set; }

    public SafelyRemoveAvailableChanged(bool isSafelyRemoveAvailable, ProductItemState product)
    {
        IsSafelyRemoveAvailable = isSafelyRemoveAvailable;
        Product = product;
    }
}
