/*
 * Holds the systems section of the toolbox as two lists of SystemState, a stages list and an
 * "other" list. It also sets the shared header settings inherited from AbstractToolboxModel.
 */
using System.Collections.Immutable;
using System.Windows;
using BelnoVia.Dto;

namespace BelnoVia.Mvvm.Models
{
	public class SystemsModel : AbstractToolboxModel
	{
		public ImmutableList<SystemState> SystemsStagesList { get; }
		public ImmutableList<SystemState> OtherSystemsList { get; }
		/// <summary>
		/// Both lists are stored as given. No selection is kept here, unlike the electronics and
		/// product models.
		/// </summary>
		public SystemsModel(ImmutableList<SystemState> systemsStagesList, ImmutableList<SystemState> otherSystemsList, bool expanded, string iconKind, bool headerIconsVisibility, double headerOrientation, string headerShadow, Thickness headerBorderThickness, Thickness headerPaddingThickness)
		{
			SystemsStagesList = systemsStagesList;
			OtherSystemsList = otherSystemsList;
			Expanded = expanded;
			IconKind = iconKind;
			HeaderIconsVisibility = headerIconsVisibility;
			HeaderOrientation = headerOrientation;
			HeaderShadow = headerShadow;
			HeaderBorderThickness = headerBorderThickness;
			HeaderPaddingThickness = headerPaddingThickness;
		}
	}
}
