using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace BelnoVia.Resources
{
    /// <summary>
    /// Converts an boolean value to Visibility, it returns Visibility.Visible if the value is true, otherwise it returns Visibility.Hidden.
    /// </summary>
    public class BooleanToHiddenVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Hidden keeps the element's layout space, unlike Collapsed, so surrounding content
            // does not shift.
            return value is true ? Visibility.Visible : Visibility.Hidden;
        }

        /// <summary>
        /// Collapsed and Hidden both map back to false.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is Visibility visibility and Visibility.Visible;
        }
    }
}
