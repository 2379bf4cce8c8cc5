using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace BelnoVia.Resources
{
    /// <summary>
    /// Converts an boolean value to Visibility, it returns Visibility.Collapsed if the value is true, otherwise it returns Visibility.Visible.
    /// </summary>
    public class ReversedBooleanToVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Only a boxed true collapses; false, null and any other value leave the element visible.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is true ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// True only for Collapsed, so Hidden maps back to false.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is Visibility visibility and Visibility.Collapsed;
        }
    }
}
