/*
 * A widget model that shows key/value property pairs with up to two optional image controls. It
 * passes an empty action list to its base.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Windows.Controls;
using GeneralModuleUi.Mvvm.Module.Model;

namespace BelnoVia.Mvvm.Models
{
	public class PropertiesWidgetModel: AbstractWidgetModel
	{
		public ImmutableList<KeyValuePair<string, string>> Properties;
		public UserControl Image;
		public UserControl SecondaryImage;

		/// <summary>
		/// image and secondaryImage must be null or a UserControl. Any other type makes the cast
		/// throw InvalidCastException, and null stays null.
		/// </summary>
		public PropertiesWidgetModel(ImmutableList<KeyValuePair<string, string>> properties, object image = null,
			object secondaryImage = null) :base([])
		{
			this.Properties = properties;
			Image = (UserControl)image;
			SecondaryImage = (UserControl)secondaryImage;
		}
	}
}
