/*
 * Converts between string and double for multi-binding in XAML. Convert reads only the first bound
 * value. Toward double it parses with the binding culture, then the invariant culture, and falls
 * back to NaN. Toward string it uses ToString. ConvertBack produces one value for each source slot
 * by the same rules.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace GeneralModuleUi.ValueConverters;

public class StringDoubleValueConverter : IMultiValueConverter
{
    #region TwoWay converter - Convert and ConvertBack for binding in Xaml
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        // We expect that the first binding provides the actual property value.
        object? val = values != null && values.Length > 0 ? values[0] : null;

        if (targetType == typeof(double)) // model.string -> view.double
        {
            if (val == null) return double.NaN;
            var input = val.ToString() ?? "";

            // NumberStyles.Float allows no thousands separators. So with a "," decimal culture,
            // "2.5" fails here and the invariant parse then gives 2.5.
            if (Double.TryParse(input, NumberStyles.Float, culture, out var d))
                return d;

            if (Double.TryParse(input, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                return d;

            return double.NaN;
        }
        else if (targetType == typeof(string)) // model.double -> view.string
        {
            return (val == null) ? string.Empty : val.ToString()!;
        }

        // Any target type other than double or string throws.
        throw new NotSupportedException("targetType");
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        // Result must be an array with values for each source binding.
        // Each slot receives the converted value.
        return Array.ConvertAll(targetTypes, targetType =>
        {
            // A double value takes this branch for every slot, string slots included. Text that
            // will not parse becomes the culture's NaN text.
            if ((targetType == typeof(double)) || value is double) // view.double → model.string
            {
                double d;
                if (value is double) d = (double)value;
                else if (!Double.TryParse(value == null ? "" : value.ToString(), NumberStyles.Float, culture, out d))
                    d = double.NaN;
                return d.ToString(culture);
            }
            else if ((targetType == typeof(string)) || value is string) // view.string → model.double  
            {
                    // Strings pass through unchanged, and null becomes empty.
                    return value == null ? string.Empty : value.ToString()!;
            }

            // This is reached only for non-double, non-string values bound to a slot that is
            // neither double nor string.
            throw new NotSupportedException("targetTypes");
        });
    }
    #endregion
}
