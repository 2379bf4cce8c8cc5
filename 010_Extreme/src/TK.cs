/*
 * Formats a BigInteger as text for the standard specifiers C, D, F, G, N and X, using the
 * separators, group sizes, symbols and sign patterns of a NumberFormatInfo. The BigInteger
 * overload splits the format with the char-returning overload and sets a radix and flags for each
 * specifier. It then edits the StringBuilder returned by PB in place: grouping first, then decimal
 * zeros, then leading zeros. C results go to the currency overload, other negative values go to
 * the negative-number overload, and any other specifier or a custom format throws
 * NotSupportedException.
 */
using System;
using System.Globalization;
using System.Text;

using Extreme.Mathematics;

namespace Extreme
{
    internal static class TK
    {
        /// <summary>
        /// Templates indexed by CurrencyNegativePattern, where {0} is the digits, {1} the negative
        /// sign and {2} the currency symbol; for example, entry 1 with "-" and "$" turns "5" into
        /// "-$5".
        /// </summary>
        private static string[] currencyNegativePatterns = new string[] { "({2}{0})", "{1}{2}{0}", "{2}{1}{0}", "{2}{0}{1}", "({0}{2})", "{1}{0}{2}", "{0}{1}{2}", "{0}{2}{1}", "{1}{0} {2}", "{1}{2} {0}", "{0} {2}{1}", "{2} {0}{1}", "{2} {1}{0}", "{0}{1} {2}", "({2} {0})", "({0} {2})" };

        /// <summary>
        /// The format counts as standard only when its first char is an ASCII letter and every
        /// later char is a digit; those digits build the precision in base ten. "N12" gives 'N'
        /// with precision 12, "X4a" gives isStandard false, and an empty string throws from the
        /// indexer.
        /// </summary>
        public static char O(string formatString, out bool isStandard, out int precision)
        {
            char format = formatString[0];
            isStandard = false;
            precision = 0;
            if ((format >= 'A' && format <= 'Z') || (format >= 'a' && format <= 'z'))
            {
                isStandard = true;
                for (int i = 1; i < formatString.Length; i++)
                {
                    char digit = formatString[i];
                    if (digit < '0' || digit > '9')
                    {
                        isStandard = false;
                        break;
                    }
                    else
                    {
                        precision = 10 * precision + (digit - '0');
                    }
                }
            }
            return format;
        }

        /// <summary>
        /// Precision is a zero-padding width for C, D, G, N and X, and a count of decimal zeros for
        /// F. For digits "42", "D5" gives "00042" and "F2" gives "42", the decimal separator, then
        /// "00".
        /// </summary>
        public static string O(BigInteger value, string format, NumberFormatInfo formatInfo)
        {
            bool isStandard;
            bool useGrouping = false;
            int precision;
            char specifier = O(format, out isStandard, out precision);
            int digitCount = 0;
            bool upperCase = Char.IsUpper(specifier);
            bool isCurrency = false;
            if (isStandard)
            {
                int radix;
                bool padWithZeros = false;
                bool appendDecimals = false;
                switch (specifier)
                {
                    case 'C':
                    case 'c':
                        // number translating to currency
                        radix = 10;
                        digitCount = value.DecimalDigitCount;
                        useGrouping = true;
                        isCurrency = true;
                        padWithZeros = true;
                        appendDecimals = false;
                        break;
                    case 'D':
                    case 'd':
                        // number as decimal
                        radix = 10;
                        digitCount = value.DecimalDigitCount;
                        padWithZeros = true;
                        appendDecimals = false;
                        break;
                    case 'F':
                    case 'f':
                        // fixed-point format
                        radix = 10;
                        digitCount = value.DecimalDigitCount;
                        padWithZeros = false;
                        appendDecimals = true;
                        break;
                    case 'G':
                    case 'g':
                        // general
                        radix = 10;
                        digitCount = value.DecimalDigitCount;
                        padWithZeros = true;
                        appendDecimals = false;
                        break;
                    case 'N':
                    case 'n':
                        // number
                        radix = 10;
                        digitCount = value.DecimalDigitCount;
                        useGrouping = true;
                        padWithZeros = true;
                        appendDecimals = false;
                        break;
                    case 'X':
                    case 'x':
                        // hexadecimal
                        radix = 16;
                        padWithZeros = true;
                        appendDecimals = false;
                        break;
                    default:
                        throw new NotSupportedException(
                            String.Format("The format specifier '{0}' is not supported.", specifier));
                }

                // Every later step mutates this one builder, so each step sees the text left by
                // the step before.
                StringBuilder digits = value.PB(radix, upperCase);

                if (useGrouping == true)
                {
                    string groupSeparator = isCurrency ? formatInfo.CurrencyGroupSeparator : formatInfo.NumberGroupSeparator;
                    int[] groupSizes = isCurrency ? formatInfo.CurrencyGroupSizes : formatInfo.NumberGroupSizes;
                    // Separators go in from the right end leftward, so earlier inserts never shift
                    // the positions still to come. Each size is used once and the last size
                    // repeats, while a size of 0 stops grouping. With sizes {3}, "1234567" becomes
                    // "1,234,567", and with {3,2}, "12345678" becomes "1,23,45,678".
                    int position = digits.Length;
                    for (int groupIndex = 0; groupIndex < groupSizes.Length; groupIndex++)
                    {
                        int groupSize = groupSizes[groupIndex];
                        if (groupSize == 0)
                            break;
                        position -= groupSize;
                        // Stopping here keeps a separator from landing before the first digit, so
                        // "123" with size 3 gets none.
                        if (position <= 0)
                            break;
                        if (groupIndex >= (groupSizes.Length - 1))
                        {
                            while (position > 0)
                            {
                                StringBuilder repeated = digits.Insert(position, groupSeparator);
                                position -= groupSize;
                            }
                        }
                        else
                        {
                            StringBuilder grouped = digits.Insert(position, groupSeparator);
                        }
                    }
                }
                // The value is an integer, so the fraction is only zeros. With precision 0, F adds
                // no separator.
                if ((appendDecimals == true) && (precision > 0))
                {
                    StringBuilder separated = digits.Append(formatInfo.NumberDecimalSeparator);
                    StringBuilder padded = digits.Append('0', precision);
                }
                if (padWithZeros == true)
                {
                    // Math.Max keeps the count at zero when the text is already long enough,
                    // because the string constructor throws on a negative count.
                    digits.Insert(0, new string('0', Math.Max(0, precision - digits.Length)));
                }
                if (isCurrency == true)
                {
                    // Zero counts as positive, so it takes the positive currency pattern.
                    return O(digits.ToString(), value.Sign >= 0, formatInfo);
                }
                else
                {
                    if (value.Sign < 0)
                    {
                        return O(digits.ToString(), formatInfo);
                    }
                    else
                    {
                        return digits.ToString();
                    }
                }
            }
            else
            {
                throw new NotSupportedException("Custom number formats are not supported.");
            }
        }

        /// <summary>
        /// Positive patterns 0 to 3 put the symbol before or after the digits, with or without a
        /// space; any other value returns the bare digits. A negative pattern index outside the
        /// table falls back to entry 0, "({2}{0})".
        /// </summary>
        public static string O(string digits, bool isPositive, NumberFormatInfo formatInfo)
        {
            if (isPositive == true)
            {
                switch (formatInfo.CurrencyPositivePattern)
                {
                    case 0:
                        return formatInfo.CurrencySymbol + digits;
                    case 1:
                        return digits + formatInfo.CurrencySymbol;
                    case 2:
                        return formatInfo.CurrencySymbol + " " + digits;
                    case 3:
                        return digits + " " + formatInfo.CurrencySymbol;
                    default:
                        return digits;
                }
            }
            else
            {
                int patternIndex = formatInfo.CurrencyNegativePattern;
                if (patternIndex < 0 || patternIndex >= currencyNegativePatterns.Length)
                {
                    patternIndex = 0;
                }
                return String.Format(currencyNegativePatterns[patternIndex], digits, formatInfo.NegativeSign, formatInfo.CurrencySymbol);
            }
        }

        /// <summary>
        /// Pattern 0 wraps the digits in parentheses, 1 and 2 put the sign before them without or
        /// with a space, and 3 and 4 put it after; any other value returns them unsigned.
        /// </summary>
        public static string O(string digits, NumberFormatInfo formatInfo)
        {
            switch (formatInfo.NumberNegativePattern)
            {
                case 0:
                    return "(" + digits + ")";
                case 1:
                    return formatInfo.NegativeSign + digits;
                case 2:
                    return formatInfo.NegativeSign + " " + digits;
                case 3:
                    return digits + formatInfo.NegativeSign;
                case 4:
                    return digits + " " + formatInfo.NegativeSign;
                default:
                    return digits;
            }
        }
    }


}
