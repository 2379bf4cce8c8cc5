/*
 * Looks up localized strings in the Extreme.AF resources of this assembly, using the current UI
 * culture at each call.
 */
using System.Resources;
using System.Reflection;
using System.Globalization;

namespace Extreme
{
	internal static partial class Properties
	{
		private static ResourceManager resourceManager = new ResourceManager("Extreme.AF", typeof(Properties).GetTypeInfo().Assembly);

		public static string GetString(string resourceName)
		{
			return resourceManager.GetString(resourceName, CultureInfo.CurrentUICulture);
		}
	}
}
