using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Data;

namespace BelnoVia.Resources
{
    /// <summary>
    /// Normalize a string to correct decimal point when an UpdateSourceTrigger is activated.
    /// </summary>
    public class DecimalNormalizeConverter : IValueConverter 
    {
        /// <summary>
        /// Convert the value to a string that can be displayed on the dialog.
        /// </summary>
        /// <param name="value">Object to convert</param>
        /// <param name="targetType">Target type of object</param>
        /// <param name="parameter">Number convertor parameters</param>
        /// <param name="culture">Culture object responsible for formating</param>
        /// <returns></returns>
        public object Convert(object? value, Type targetType, object parameter,
            CultureInfo culture)
        {
            if (value == null) return null;

            // Popular controls happily hand us doubles/floats/decimals already in CultureInfo.Current format.
            if (value is not IFormattable formattable) return value.ToString();

            // Always format with the current UI culture so default decimal/thousand separators are shown.
            // (Do NOT rely on StringFormat here; we want culture-applied formatting.)
            return formattable.ToString(null, culture);

        }

        /// <summary>
        /// Convert the value from string to selected type.
        /// </summary>
        /// <param name="value">String that we wanna convert into value</param>
        /// <param name="targetType">Target type of object</param>
        /// <param name="parameter">Number convertor parameters</param>
        /// <param name="culture">Culture object responsible for formating</param>
        /// <returns></returns>
        public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            // 1) Normalize whitespaces / invalid characters early
            var s = Sanitize(value?.ToString() ?? string.Empty);

            // Empty -> keep previous value
            if (s.Length == 0) return Binding.DoNothing;

            // 2) Basic pattern checks BEFORE parsing
            if (HasMultipleDecimalSeparators(s)) return Binding.DoNothing;
            if (!IsMinusValid(s)) return Binding.DoNothing;

            // Partial input -> keep editing: never accept incomplete min/max values.
            // This prevents the UI from clamping to 0 while the user is typing e.g. "0," or "-0.".
            if (IsIncomplete(s, culture))
            {
                if (PermitIncompleteAsText && targetType == typeof(string))
                    return s;

                return Binding.DoNothing;
            }

            // 3) Loose culture-tolerant parsing
            if (!TryParseLoose(s, culture, out double d)) return Binding.DoNothing;

            // 4) Convert to the exact target type
            if (targetType == typeof(double)) return d;
            if (targetType == typeof(float)) return (float)d;
            if (targetType == typeof(decimal))
            {
                var decimalOk = decimal.TryParse(
                    d.ToString(CultureInfo.InvariantCulture),
                    NumberStyles.Float,
                    CultureInfo.InvariantCulture,
                    out var de
                );

                return decimalOk ? de : Binding.DoNothing;
            }

            return d.ToString(culture);
        }


        private static string Sanitize(string s)
        {
            if (string.IsNullOrEmpty(s)) return string.Empty;

            var sb = new StringBuilder(s.Length);
            foreach (var ch in s)
            {
                // Keep digits, separators, '-' and also common space/apostrophe variants
                if (char.IsDigit(ch) || ch == '-' || ch == '.' || ch == ',' || ch == ' ' || ch == '\u00A0' || ch == '\'' ||
                    ch == '’')
                    sb.Append(ch);
            }

            return sb.ToString().Trim();
        }

        private static bool HasMultipleDecimalSeparators(string s)
        {
            int dots = 0, commas = 0;
            foreach (var ch in s)
            {
                if (ch == '.') dots++;
                else if (ch == ',') commas++;
                if (dots + commas > 1) return true;
            }

            return false;
        }

        private static bool IsMinusValid(string s)
        {
            var idx = s.IndexOf('-');
            if (idx < 0) return true; // no minus at all -> OK
            if (idx != 0) return false; // minus must be the first character

            return s.IndexOf('-', 1) < 0; // only one allowed
        }

        private static bool TryParseLoose(string input, CultureInfo culture, out double value)
        {
            value = double.NaN;
            if (string.IsNullOrWhiteSpace(input)) return false;

            var s = NormalizeSignsAndLeadingZeros(input, culture)
                .Trim()
                .Replace('\u00A0', ' ')
                .Replace("’", "'");

            // Remove any thousand separator for CURRENT culture (only if it's a distinct char)
            var groupSep = culture.NumberFormat.NumberGroupSeparator;
            if (!string.IsNullOrEmpty(groupSep) && groupSep != "." && groupSep != ",")
                s = s.Replace(groupSep, string.Empty);

            // Separate sign once, we'll re-add it later.
            var negative = s.StartsWith("-");
            if (negative) s = s.Substring(1);
            s = s.Replace("-", string.Empty);

            // Find the LAST separator (', '.', or ','): decides if it's the DECIMAL
            var lastComma = s.LastIndexOf(',');
            var lastDot = s.LastIndexOf('.');

            char? decSep;
            if (lastComma < 0 && lastDot < 0) decSep = null; // integer like "1234"
            else decSep = lastComma > lastDot ? ',' : '.';

            // Rebuild canonical double string: digits with '.' as decimal sign
            var sb = new StringBuilder(s.Length + 1);
            if (negative) sb.Append('-');

            for (int i = 0; i < s.Length; i++)
            {
                var ch = s[i];
                if (char.IsDigit(ch)) { sb.Append(ch); continue; }

                // Skip ANY stray non-digit punctuation unless it's the chosen decimal separator
                if (ch == ' ') continue;               // thousand groupers & spaces
                if (ch == '\'') continue;              // Swiss thousands '
                if (ch == '.' || ch == ',')
                {
                    if (!decSep.HasValue) continue;            // no decimal part -> skip all separators
                    if ((ch == ',' && i == lastComma) ||
                        (ch == '.' && i == lastDot))
                        sb.Append('.');                         // keep ONLY the final decimal separator
                }
                // Any other non-digit (random letters, etc.) is ignored
            }

            var canonical = sb.ToString();
            if (canonical.Length == 0) return false;

            return double.TryParse(
                canonical,
                NumberStyles.Float,
                CultureInfo.InvariantCulture,
                out value
            );
        }
        
        /// <summary>
        /// Turns integers with leading zeros into fractions, keeping the sign:
        /// "00123" -> "0.0123" and "-00123" -> "-0.0123".
        /// </summary>
        private static string NormalizeSignsAndLeadingZeros(string input, CultureInfo culture)
        {
            if (string.IsNullOrEmpty(input)) return string.Empty;

            // Peel off a sign (assume the same rules as above).
            var hasMinus = input.IndexOf('-') >= 0;
            var core = input.Replace("-", string.Empty).Trim();

            // Leading zeros without a separator: one zero stays as the integer part,
            // the remaining zeros follow the decimal separator, then the rest of the digits.
            if (!(core.Contains('.') || core.Contains(',')) && System.Text.RegularExpressions.Regex.IsMatch(core, @"^0+\d+$"))
            {
                int firstDigitIndex = 0;
                while (firstDigitIndex < core.Length && core[firstDigitIndex] == '0') firstDigitIndex++;
                // Format as expected.
                string decSep = culture.NumberFormat.NumberDecimalSeparator;
                string zerosRemaining = new string('0', Math.Max(0, firstDigitIndex - 1)); // one zero stays as int part
                string digits = core.Substring(firstDigitIndex);
                core = "0" + decSep + zerosRemaining + digits;
            }
            
            if (hasMinus)
            {
                // Exceptionally: if after normalization the core is empty (e.g. input "-0"), keep single '-'.
                if (core.Length == 0) return "-";

                core = (hasMinus ? "-" : "") + core;
            }

            return core;
        }

        /// <summary>
        /// True when the text is clearly an intermediate edit state that becomes valid after more typing.
        /// We MUST NOT accept things like "0." / "-0." / " 0," because that would cause the UI to clamp to 0.
        /// </summary>
        private static bool IsIncomplete(string s, CultureInfo culture)
        {
            if (string.IsNullOrEmpty(s)) return true;
            s = s.Trim();

            var decSep = culture.NumberFormat.NumberDecimalSeparator;

            // Sign / separator only -> incomplete
            if (s == "-" || s == "." || s == "," || s == "-." || s == "-,") return true;

            // "-0" is usually an intermediate state when starting a min/max value like "-0.1" or "-0,5".
            if (s == "-0") return true;

            // Ends with the CURRENT culture decimal separator -> incomplete (e.g. "0.", "-0.", "-0,")
            if (s.EndsWith(decSep, StringComparison.Ordinal)) return true;

            // Has the CURRENT culture decimal separator and nothing but zeros after it -> incomplete (e.g. "0.00", "-0,000")
            var decIndex = s.LastIndexOf(decSep, StringComparison.Ordinal);
            if (decIndex >= 0 && decIndex < s.Length - 1)
            {
                var after = s.Substring(decIndex + 1);
                if (System.Text.RegularExpressions.Regex.IsMatch(after, @"^0+$")) return true;
            }

            // Has a separator and only digits before it and nothing after -> incomplete (e.g. "0.", "00.", "0,", "-0,")
            if (System.Text.RegularExpressions.Regex.IsMatch(s, @"^-?\d+[.,]$")) return true;

            // Leading zeros inside integer part like "00123" or "-00123" are intermediate editor noise
            if (System.Text.RegularExpressions.Regex.IsMatch(s, @"^-?0+\d+$")) return true;

            return false;
        }

        public bool PermitIncompleteAsText { get; set; } = true;
    }
}
