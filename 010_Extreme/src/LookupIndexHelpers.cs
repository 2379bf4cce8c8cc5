using System;
using System.Diagnostics.CodeAnalysis;

using Extreme.Collections;
using Extreme.Mathematics;

using Extreme;

namespace Extreme
{
    internal static class LookupIndexHelpers
    {
        /// <summary>
        /// Formats a range of elements of a column as strings.
        /// </summary>
        /// <param name="column">Column whose values are formatted.</param>
        /// <returns>The length of the longest formatted value.</returns>
        public static int FormatColumn(this IVector column, ArraySlice<string> stringColumn, int start, int count, string format, IFormatProvider formatProvider)
        {
            // Missing entries always use the data frame's default label, not a per-column label.
            string missingValueLabel = DataAnalysis.DataFrame.DefaultMissingValueLabel;
            // Types that are not IFormattable ignore the format and provider and use ToString.
            bool isFormattable = typeof(IFormattable).IsAssignableFrom(column.ElementType);

            // Explicit argument first, then the column's own format, then for double and decimal
            // only the summary number format.
            if (isFormattable && String.IsNullOrEmpty(format))
            {
                // Use Format string from the data frame column:
                format = column.FormatString;
            }
            if (isFormattable)
            {
                if (String.IsNullOrEmpty(format))
                {
                    // For doubles and decimals, use the summary options format:
                    if (column.ElementType == typeof(double) || column.ElementType == typeof(decimal))
                    {
                        format = NumericsConfiguration.SummaryOptions.NumberFormat;
                    }
                }
            }

            int maxLength = 0;
            // Fills stringColumn from index 0 while reading the column from start, so stringColumn
            // needs at least count slots.
            for (int i = 0; i < count; i++)
            {
                string stringValue;
                if (column.IsMissing(start + i))
                {
                    stringValue = missingValueLabel;
                }
                else
                {
                    object value = column.GetValue(start + i);
                    // A null value that is not reported missing would throw here.
                    stringValue = isFormattable ? (value as IFormattable).ToString(format, formatProvider) : value.ToString();
                }
                stringColumn[i] = stringValue;
                // The result is the widest string, used for column width; with count 0 it is 0.
                maxLength = Math.Max(maxLength, stringValue.Length);
            }
            return maxLength;
        }
    }
}
