/*
 * Maps a bound bool to a foreground brush: true gives light gray, anything else gives transparent,
 * and converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace BelnoVia.Resources
{
    public class BoolVisibilityToTransparentForegroundConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null, non-bool values and false all land here, so only a boxed true gets the visible
            // brush.
            if (value is not bool isEnabled || !isEnabled)
            {
                return new SolidColorBrush(Colors.Transparent);
            }
            else
            {
                return new SolidColorBrush(Colors.LightGray);
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
