/*
 * Maps a number to a 0-to-1 slider position on a base-81 logarithmic scale and back, so equal
 * slider steps cover growing value ranges.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace BelnoVia.Resources
{
    public class LogarithmicSliderConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var value = values.First();
            if (targetType == typeof(double))
            {
                var number = double.TryParse(value.ToString(), out var parsed) ? parsed : double.NaN;
                // Computes log base 81 of 1 + x/12.5. For example, 0 gives 0 and 1000 gives 1,
                // while unparseable input gives NaN.
                return Math.Log((number + 12.5) / 12.5) / (2 * Math.Log(9));
            }
            if (targetType == typeof(string))
            {
                // Casts the first value directly, so it must already be a boxed double.
                return (Math.Log(((double)value + 12.5) / 12.5) / (2 * Math.Log(9))).ToString();
            }
            throw new NotSupportedException("targetType");
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return Array.ConvertAll(targetTypes, targetType =>
            {
                // Inverts Convert as 12.5·81^p − 12.5, rounded, so position 0.5 gives 100. The
                // result is a current-culture string.
                if (value is double || (targetType == typeof(double) && !(value is string)))
                {
                    var number = Math.Round(-12.5 + 12.5 * Math.Exp(2 * Math.Log(9) * (double)value));
                    return number.ToString(CultureInfo.CurrentCulture);
                }
                if (targetType == typeof(string) || value is string)
                {
                    // A failed parse leaves 0, which maps back to 0.
                    double.TryParse(value.ToString(), out var doubleValue);
                    var number = Math.Round(-12.5 + 12.5 * Math.Exp(2 * Math.Log(9) * doubleValue));
                    return number.ToString(CultureInfo.CurrentCulture);
                }
                throw new NotSupportedException("targetTypes");
            });
        }
    }
}
