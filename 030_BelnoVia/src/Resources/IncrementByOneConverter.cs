/*
 * Binding converter that shows integers one higher and turns them back one lower, so a stored 0
 * displays as 1 and a displayed 1 returns 0.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace BelnoVia.Resources
{
    /// <summary>
    /// Converts an integer value by increasing it by 1 for display purposes.
    /// </summary>
    public class IncrementByOneConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is int intValue)
            {
                return intValue + 1;
            }
            // Any non-int input, including null or a boxed long, yields 0.
            return 0;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is int intValue)
            {
                return intValue - 1;
            }
            // Non-int input coming back, such as a string, also yields 0.
            return 0;
        }
    }
}
