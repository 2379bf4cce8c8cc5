using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace BelnoVia.Resources
{
    /// <summary>
    /// Convert value to visibility if the value is not "None" or empty or null
    /// </summary>
    public class NoNameToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Collapses for null, empty or exactly "None" with case-sensitive comparison;
            // non-string values stay visible.
            return value is string str && str.Equals("None") || value == null || (value as string) == string.Empty ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is Visibility visibility and Visibility.Collapsed;
        }
    }
}
