/*
 * Holds the product section of the toolbox: the product list, the selected product and the shared
 * header settings from AbstractToolboxModel. List and Selected have getters only, so each state
 * change needs a new instance.
 */
using System.Collections.Immutable;
using System.Windows;
using EvmeVo.Dtos;

namespace BelnoVia.Mvvm.Models
{
	public class ProductModel : AbstractToolboxModel
	{
		public ImmutableList<ProductItemState> List { get; }
		public ProductItemState Selected { get; }

		public ProductModel(ImmutableList<ProductItemState> list, bool expanded, string iconKind, ProductItemState selected, bool headerIconsVisibility, double headerOrientation, string headerShadow, Thickness headerBorderThickness, Thickness headerPaddingThickness)
		{
			List = list;
			Expanded = expanded;
			IconKind = iconKind;
			// Selected is stored as given and may be null. No membership check against List is
			// made.
			Selected = selected;
			HeaderIconsVisibility = headerIconsVisibility;
			HeaderOrientation = headerOrientation;
			HeaderShadow = headerShadow;
			HeaderBorderThickness = headerBorderThickness;
			HeaderPaddingThickness = headerPaddingThickness;
		}
	}
}
