/*
 * Holds the products list state: an immutable list of items, an expanded flag and the selected
 * item, each replaceable through setters.
 */
using System.Collections.Immutable;
using EvmeVo.Dtos;
using LorsaLix.Dtos;

namespace BelnoVia.Redux.State
{
    /// <summary>
    /// State class that holds the state of the products
    /// </summary>
    public class ProductsState : AbstractCopy<ProductsState>
    {
        public ProductsState(ImmutableList<ProductItemState> list, bool expanded, ProductItemState selected)
        {
            List = list;
            Expanded = expanded;
            Selected = selected;
        }

        public ImmutableList<ProductItemState> List { get; set; }
        public bool Expanded { get; set; }
        /// <summary>
        /// Stored as given; nothing here checks that the selection is in List, and it may be null.
        /// </summary>
        public ProductItemState Selected { get; set; }
    }
}
