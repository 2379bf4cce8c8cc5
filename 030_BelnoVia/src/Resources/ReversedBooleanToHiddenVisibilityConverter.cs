/*
 * Boolean-to-visibility converter with inverted meaning: true hides the element but keeps its
 * layout space, and anything else, including null, shows it.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace BelnoVia.Resources
{
    public class ReversedBooleanToHiddenVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is true ? Visibility.Hidden : Visibility.Visible;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Returns true only for Hidden; Visible or Collapsed give false.
            return value is Visibility visibility and Visibility.Hidden;
        }
    }
}
