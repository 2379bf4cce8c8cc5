using System;
using System.Globalization;
using System.Text;
using Extreme.Mathematics;

namespace Extreme
{
    /// <summary>
    /// Contains formatting methods for number types.
    /// </summary>
    static class NumberFormatting
    {
        /// <summary>
        /// Index i matches NumberFormatInfo.CurrencyNegativePattern value i. {0} is the digits, {1}
        /// the negative sign, {2} the currency symbol.
        /// </summary>
        static string[] s_currencyPatterns =
        {
            "({2}{0})", // 0 - ($n)
            "{1}{2}{0}", // 1 - -$n
            "{2}{1}{0}", // 2 - $-n
            "{2}{0}{1}", // 3 - $n-
            "({0}{2})", // 4 - (n$)
            "{1}{0}{2}", // 5 - -n$
            "{0}{1}{2}", // 6 - n-$
            "{0}{2}{1}", // 7 - n$-
            "{1}{0} {2}", // 8 - -n $
            "{1}{2} {0}", // 9 - -$ n
            "{0} {2}{1}", // 10 - n $-
            "{2} {0}{1}", // 11 - $ n-
            "{2} {1}{0}", // 12 - $ -n
            "{0}{1} {2}", // 13 - n- $
            "({2} {0})", // 14 - ($ n)
            "({0} {2})" // 15 - (n $)
        };

        /// <summary>
        /// Separates format specifier into the symbol and precision. E.g. "E10" becomes 'E', 10.
        /// </summary>
        /// <param name="format">The format specifier.</param>
        /// <param name="hasPrecision">On return, indicates whether the specifier is a letter followed only by digits.</param>
        /// <param name="precision">On return, the precision given by the digits.</param>
        /// <returns>The first character of the format specifier.</returns>
        public static char SeparateFormatSpecifier(string format, out bool hasPrecision, out int precision)
        {
            // An empty format string throws IndexOutOfRangeException here, so callers must pass at
            // least one character.
            char formatChar = format[0];
            hasPrecision = false;
            precision = 0;

            // If it's a letter, it may have a precision specifier
            if (formatChar >= 'A' && formatChar <= 'Z' || formatChar >= 'a' && formatChar <= 'z')
            {
                // If we have a letter format specifier, verify whether it has a precision specifier as well.
                // If it has additional characters that are not integer numbers, treat the entire string as a custom
                // specifier.
                hasPrecision = true;
                for (int i = 1; i < format.Length; i++)
                {
                    char c = format[i];
                    if (c < '0' || c > '9')
                    {
                        hasPrecision = false; // We have a custom format specifier
                        break;
                    }
                    // The digits build up the precision: "E10" gives 1, then 10. A long run of
                    // digits overflows the int without any check.
                    precision = 10 * precision + (c - '0');
                }
            }
            return formatChar;
        }

        #region BigInteger formatting

        /// <summary>
        /// Returns a string representation of a given <see cref="BigInteger"/> value.
        /// </summary>
        /// <param name="x">The value to format.</param>
        /// <param name="format">The formatting string.</param>
        /// <param name="numberFormat">The culture-specific number formatting information.</param>
        /// <returns>The formatted value.</returns>
        public static string Format(BigInteger x, string format, NumberFormatInfo numberFormat)
        {
            bool hasPrecision;
            int precision;
            bool isUpper = false;
            // A bare letter such as "N" has hasPrecision true and precision 0, so it is still
            // handled as a standard format.
            char formatChar = SeparateFormatSpecifier(format, out hasPrecision, out precision);
            isUpper = Char.IsUpper(formatChar);
            bool isCurrency = false;

            if (hasPrecision)
            {
                // Standard number format
                int baseOfRepresentation = 10; // For decimal numbers
                bool useGroupSeparator = false;
                bool addFractionalZeroes = false;
                switch (formatChar)
                {
                    case 'C':
                    case 'D':
                    case 'G':
                    case 'N':
                    case 'c':
                    case 'd':
                    case 'g':
                    case 'n':

                        baseOfRepresentation = 10;

                        // For D and G the precision is a minimum digit count, padded with
                        // leading zeros further down. For C and N it counts decimal places.
                        addFractionalZeroes = true;

                        useGroupSeparator = false;

                        if (formatChar == 'c' || formatChar == 'C')
                        {
                            isCurrency = true;
                            useGroupSeparator = true;
                            addFractionalZeroes = false;
                        }

                        if (formatChar == 'n' || formatChar == 'N')
                        {
                            useGroupSeparator = true;
                            addFractionalZeroes = false;
                        }

                        break;

                    case 'F':
                    case 'f':

                        baseOfRepresentation = 10;
                        // For F the precision counts zeros after the decimal separator, not
                        // leading zeros.
                        addFractionalZeroes = false;
                        break;

                    case 'X':
                    case 'x':

                        // X gives hexadecimal digits, in upper case when the specifier letter is
                        // upper case.
                        baseOfRepresentation = 16;
                        addFractionalZeroes = true;
                        break;

                    default:
                        throw new NotSupportedException(String.Format("The format specifier '{0}' is not supported.",
                                                                      formatChar));
                }

                // The digits hold no sign. A negative sign is added only at the end, by the
                // currency or negative-number patterns.
                StringBuilder sb = x.ToStringBuilder(baseOfRepresentation, isUpper);

                if (useGroupSeparator)
                {
                    string separator = isCurrency
                                           ? numberFormat.CurrencyGroupSeparator
                                           : numberFormat.NumberGroupSeparator;
                    int[] groupSizes = isCurrency
                                           ? numberFormat.CurrencyGroupSizes
                                           : numberFormat.NumberGroupSizes;
                    // Separators are inserted from the right end. Each insert happens to the left
                    // of the offset, so offsets already used stay valid.
                    int offset = sb.Length;
                    for (int i = 0; i < groupSizes.Length; i++)
                    {
                        int size = groupSizes[i];
                        // A group size of zero means the rest of the digits are left ungrouped.
                        if (size == 0)
                            break;
                        offset -= size;
                        // If the group would reach or pass the first digit, no separator is placed
                        // ahead of the number.
                        if (offset <= 0)
                            break;

                        // Check if the last entry is repeated
                        if (i < groupSizes.Length - 1)
                            sb.Insert(offset, separator);
                        else
                            while (offset > 0)
                            {
                                sb.Insert(offset, separator);
                                offset -= size;
                            }
                    }
                }

                // Add fractional part
                if (!addFractionalZeroes && precision > 0)
                {
                    sb.Append(isCurrency
                                  ? numberFormat.CurrencyDecimalSeparator
                                  : numberFormat.NumberDecimalSeparator);
                    sb.Append('0', precision);
                }

                // The zero padding runs after grouping, so the padding zeros get no separators and
                // group characters count toward sb.Length. Example: D5 on 42 gives "00042".
                if (addFractionalZeroes)
                    sb.Insert(0, new string('0', Math.Max(0, precision - sb.Length)));

                // Currency gets its own sign handling, so this return comes before the general
                // negative pattern.
                if (isCurrency)
                    return NumberFormatting.FormatCurrency(sb.ToString(), x.Sign >= 0, numberFormat);

                if (x.Sign < 0)
                    return NumberFormatting.FormatNegativeNumber(sb.ToString(), numberFormat);

                return sb.ToString();
            }
            else
            {
                // Some more advanced format specifier
                throw new NotSupportedException("Custom number formats are not supported.");
            }

        }
        #endregion


        #region Number formatting

        public static string FormatCurrency(string numberString, bool isPositive, NumberFormatInfo numberFormat)
        {
            if (isPositive)
            {
                // Patterns 0 to 3 follow NumberFormatInfo.CurrencyPositivePattern. Any other value
                // gives the number with no symbol.
                switch (numberFormat.CurrencyPositivePattern)
                {
                    case 0:
                        return numberFormat.CurrencySymbol + numberString;
                    case 1:
                        return numberString + numberFormat.CurrencySymbol;
                    case 2:
                        return numberFormat.CurrencySymbol + " " + numberString;
                    case 3:
                        return numberString + " " + numberFormat.CurrencySymbol;
                    default:
                        return numberString;
                }
            }
            else
            {
                int index = numberFormat.CurrencyNegativePattern;
                // Out-of-range negative patterns fall back to pattern 0, "($n)", instead of
                // throwing.
                if (index < 0 || index >= s_currencyPatterns.Length)
                    index = 0;
                return string.Format(s_currencyPatterns[index],
                                     numberString, numberFormat.NegativeSign, numberFormat.CurrencySymbol);
            }
        }

        public static string FormatNegativeNumber(string numberString, NumberFormatInfo numberFormat)
        {
            // Patterns 0 to 4 follow NumberFormatInfo.NumberNegativePattern. Any other value drops
            // the sign completely.
            switch (numberFormat.NumberNegativePattern)
            {
                case 0:
                    return "(" + numberString + ")";
                case 1:
                    return numberFormat.NegativeSign + numberString;
                case 2:
                    return numberFormat.NegativeSign + " " + numberString;
                case 3:
                    return numberString + numberFormat.NegativeSign;
                case 4:
                    return numberString + " " + numberFormat.NegativeSign;
                default:
                    return numberString;
            }
        }
        #endregion
    }
}
