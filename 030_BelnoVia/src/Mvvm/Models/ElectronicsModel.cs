/*
 * Holds the electronics section of the toolbox. It stores the item list and the selected item, and
 * sets the shared header settings inherited from AbstractToolboxModel. List and SelectedItem have
 * getters only, so they are fixed at construction.
 */
using System.Collections.Immutable;
using System.Windows;
using EvmeVo.Dtos;

namespace BelnoVia.Mvvm.Models
{
	public class ElectronicsModel : AbstractToolboxModel
	{
		public ImmutableList<ElectronicItemState> List { get; }
		public ElectronicItemState SelectedItem { get; }

		public ElectronicsModel(ImmutableList<ElectronicItemState> list, bool expanded, string iconKind, ElectronicItemState selectedElectronics, bool headerIconsVisibility, double headerOrientation, string headerShadow, Thickness headerBorderThickness, Thickness headerPaddingThickness)
		{
			List = list;
			Expanded = expanded;
			IconKind = iconKind;
			// The selectedElectronics argument becomes SelectedItem. Nothing here checks that it
			// is in List.
			SelectedItem = selectedElectronics;
			HeaderIconsVisibility = headerIconsVisibility;
			HeaderOrientation = headerOrientation;
			HeaderShadow = headerShadow;
			HeaderBorderThickness = headerBorderThickness;
			HeaderPaddingThickness = headerPaddingThickness;
		}
	}
}
