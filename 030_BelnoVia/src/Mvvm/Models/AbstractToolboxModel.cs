/*
 * Defines the header, icon and expand settings shared by the toolbox section models. Each derived
 * model fills these in through its own constructor.
 */
using System.Windows;

namespace BelnoVia.Mvvm.Models
{
	public abstract class AbstractToolboxModel
	{
		public bool Expanded { get; set; }
		public string IconKind { get; set; }
		public bool HeaderIconsVisibility { get; set; }
		public double HeaderOrientation { get; set; }
		public string HeaderShadow { get; set; }
		public Thickness HeaderBorderThickness { get; set; }
		public Thickness HeaderPaddingThickness { get; set; }
	}
}
