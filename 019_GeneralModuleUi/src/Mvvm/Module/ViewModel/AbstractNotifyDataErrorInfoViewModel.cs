using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using GeneralModuleUi.Dto;
using GeneralModuleUi.Dto.Validation;
using Prism.Mvvm;

namespace GeneralModuleUi.Mvvm.Module.ViewModel;

/// <typeparam name="TViewModel"></typeparam>
public abstract class AbstractNotifyDataErrorInfoViewModel<TViewModel> : BindableBase, INotifyDataErrorInfo where TViewModel : AbstractNotifyDataErrorInfoViewModel<TViewModel>
{
    /// <summary>
    /// Normalize only "cosmetic" characters, but preserve all getters.
    /// - Converts NBSP → regular space
    /// - Restricts separators (.,) to only one, and only one decimal fraction in the whole value
    /// - Normalizes separators to the culture's decimal separator
    /// - Keeps '-' and ' ' as-is
    /// </summary>
    private static string Sanitize(string s)
    {
        // Null and empty both yield an empty string, so later steps never see null.
        if (string.IsNullOrEmpty(s)) return string.Empty;

        // Basic normalizations
        s = s.Replace('\u00A0', ' ');

        // Whichever of '.' or ',' is typed first is rewritten to this separator, so "1.5" and
        // "1,5" give the same text in any culture.
        var sep = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator; // "," or "."
        var foundDecimal = false;
        var sb = new StringBuilder(s.Length);

        foreach (var ch in s)
        {
            // Minus, spaces and apostrophes pass through untouched; they are resolved later by the
            // sign and grouping logic.
            if (char.IsDigit(ch) || ch == '-' || ch == ' ' || ch == '\'' || ch == '’')
            {
                sb.Append(ch);
                continue;
            }

            // Only the first '.' or ',' is kept; later ones are dropped, so "1.234,5" becomes "1"
            // + sep + "2345". Any other character is silently discarded.
            if (ch == '.' || ch == ',')
            {
                if (!foundDecimal)
                {
                    sb.Append(sep);
                    foundDecimal = true;
                }

                continue;
            }
        }

        return sb.ToString();
    }

// Normaliser som håller obuggat tecken + ledande nolla till distinkt värde.
    private static string NormalizeSignsAndLeadingZeros(string input, CultureInfo culture)
    {
        if (string.IsNullOrEmpty(input)) return string.Empty;

        // A minus anywhere in the input makes the result negative, so "5-" becomes "-5".
        var hasNeg = input.IndexOf('-') >= 0;
        var s = input.Replace("-", string.Empty);
        var t = s.Trim();

        // Fall: "007" eller " 007 " → "0.07" (eller "0,07" enligt culture)
        if (!(t.Contains('.') || t.Contains(',')) && Regex.IsMatch(t, @"^0+\d+$"))
        {
            // Digits with leading zeros and no separator are read as a fraction: "007" gives lead
            // = 2, zeros = "0", frac = "7", result "0.07" (or "0,07").
            var lead = 0;
            while (lead < t.Length && t[lead] == '0') lead++;          // t.ex. "007" -> lead = 2

            var decSep = culture.NumberFormat.NumberDecimalSeparator;   // "," eller "."
            var zeros  = new string('0', Math.Max(0, lead - 1));        // "0" -> värdet 0.0xxxx
            var frac   = t.Substring(lead);                             // "7"
            t = "0" + decSep + zeros + frac;                            // "0,07"
        }

        if (hasNeg)
        {
            // A lone minus stays as "-" so a user who has only typed the sign keeps it.
            if (t.Length == 0) return "-";
            t = "-" + t;
        }
        return t;
    }
    private static bool TryParseLoose(string input, CultureInfo culture, out double value)
    {
        // NaN is the out value on every failure path, including whitespace-only input.
        value = double.NaN;
        if (string.IsNullOrWhiteSpace(input)) return false;

        // Normalisering: teckendragning + ledande nollor (t.ex. "007" -> "0,07" / "0.07")
        var normalized = NormalizeSignsAndLeadingZeros(input, culture);

        // Vit tecken → commits bort
        var t = normalized.Trim().Replace('\u00A0', ' ').Replace("’", "'");

        // Bestäm kultur-specifik grupp-separator
        var groupSep = culture.NumberFormat.NumberGroupSeparator; // t.ex. "."/","/"'" som grupp

        // Ta bort grupp-separatorn om den råkar vara samma som andra separatorer så vi tolkar rätt
        if (!string.IsNullOrEmpty(groupSep) && groupSep != "." && groupSep != ",")
            t = t.Replace(groupSep, string.Empty);

        // Plocka minus först och avlägsna alla '-' i resten
        var neg = t.StartsWith("-");
        // Only the leading minus counts after normalization; any others are stripped.
        if (neg) t = t.Substring(1);
        t = t.Replace("-", string.Empty);

        // Hitta vad som är decimalseparator enligt INPUT: ta den SISTA separatortypen i strängen
        // (t.ex. "1,234.56" -> '.' ; "1.234,56" -> ',')
        var lastComma = t.LastIndexOf(',');
        var lastDot   = t.LastIndexOf('.');
        // The last separator in the text decides the decimal sign: "1,234.56" reads '.' as
        // decimal, "1.234,56" reads ','.
        char? inputDecSep = (lastComma < 0 && lastDot < 0) ? null : (lastComma > lastDot ? ',' : '.');

        // Bygg E-sammansatt nummer i invariant kultur (punkt som decimal)
        var sb = new StringBuilder(t.Length + 1);
        if (neg) sb.Append('-');

        for (int i = 0; i < t.Length; i++)
        {
            var ch = t[i];
            if (char.IsDigit(ch))
            {
                sb.Append(ch);
                continue;
            }

            // Neutralisera grupp-separatorer (mellanslag, apostrofer)
            if (ch == ' ' || ch == '\'' || ch == '’')
                continue;

            // Hantera både '.' och ',' som PARTIELLA separatorer:
            // - Om det är den SISTA förekomsten av samma typ som vi tolkar som decimal -> lägg in '.'
            // - Annars behandla den som ev. tusentals-gruppering -> släpp den helt
            if (ch == '.' || ch == ',')
            {
                // Only the last occurrence of the chosen separator type becomes '.'; earlier ones
                // and the other type are dropped as grouping, so "1.234,56" parses to 1234.56.
                var isDecSepHere = inputDecSep.HasValue && (
                    (ch == ',' && i == lastComma) ||
                    (ch == '.' && i == lastDot));

                if (isDecSepHere)
                    sb.Append('.'); // decimal in invariant
                // annars: ignorera som grouping
                continue;
            }

            // Allt annat ignoreras (valutasymboler osv är redan borttagna i Sanitize)
        }

        var invariant = sb.ToString();
        // An input with no digits, such as only separators, fails here rather than in
        // double.TryParse.
        if (invariant.Length == 0) return false;

        // The built text always uses '.' as its decimal point, so it is parsed with the invariant
        // culture, not the current one.
        return double.TryParse(invariant, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
    }

    /// <summary>
    /// Behåller bara första separatorn och filtrerar bort extra. Også tätar ev. extra '-' till bara en i början.
    /// </summary>
    private static string KeepOnlyFirstDecimalSeparator(string s, CultureInfo culture)
    {
        if (string.IsNullOrEmpty(s)) return string.Empty;

        var sep = culture.NumberFormat.NumberDecimalSeparator; // "," eller "."
        var foundDecimal = false;
        var foundMinus = false;

        s = s.Replace('\u00A0', ' ');
        var sb = new StringBuilder(s.Length);

        foreach (var ch in s)
        {
            if (ch == '-')
            {
                // Every minus is removed from its place and at most one is put back at the front,
                // so "1-2" becomes "-12".
                if (!foundMinus) foundMinus = true;
                continue; // vi kommer lägga till '-' längst fram i slutet
            }

            if (char.IsDigit(ch) || ch == ' ' || ch == '\'' || ch == '’')
            {
                sb.Append(ch);
                continue;
            }

            if (ch == '.' || ch == ',')
            {
                if (!foundDecimal)
                {
                    sb.Append(sep);
                    foundDecimal = true;
                }
                continue; // ignorera efterföljande separatorer
            }
        }

        var result = sb.ToString().Trim();
        if (foundMinus)
        {
            // Input made only of minus signs returns "-" so typing can continue.
            if (result.Length == 0) return "-"; // bara minus
            if (result[0] != '-') result = "-" + result;
        }
        return result;
    }

    private static bool IsIncompleteNumeric(string s)
    {
        if (string.IsNullOrEmpty(s)) return true;
        s = s.Trim();

        // These partial entries are returned unparsed so mid-typing text such as "-" or "1." is
        // not rewritten.
        if (s == "-" || s == "." || s == "," || s == "-." || s == "-,") return true;
        // "0" and "-0" count as incomplete so a following separator and fraction can still be
        // typed.
        if (s == "0" || s == "-0") return true;
        if (Regex.IsMatch(s, @"^-?\d+[.,]$")) return true; // "1." / "-12,"
        if (Regex.IsMatch(s, @"^-?0+\d+$")) return true; // "007" utan avskiljare
        return false;
    }

    private static int FractionLength(string s)
    {
        var p = Math.Max(s.LastIndexOf(','), s.LastIndexOf('.'));
        // A trailing separator counts as zero fraction digits, like "1." giving 0.
        if (p < 0 || p == s.Length - 1) return 0;
        var cnt = 0;
        for (var i = p + 1; i < s.Length; i++) if (char.IsDigit(s[i])) cnt++;
        return cnt;
    }

    /// <summary>
    /// Returns cleaned text, not a verdict; parsing is left to the caller.
    /// </summary>
    private string IsValueValid(string value)
    {
        var culture = CultureInfo.CurrentCulture;

        // 1) Cosmetic normalization
        var s = Sanitize(value ?? string.Empty);
        // After this step "007" has become "0.07", so the leading-zero check in
        // IsIncompleteNumeric no longer matches it.
        s = NormalizeSignsAndLeadingZeros(s, culture);

        // 2) Incomplete input ⇒ don't parse (let the batch logic handle later)
        if (IsIncompleteNumeric(s)) return s;

        // 3) Optional finite clamp for over-long fractions (input-safe)
        if (FractionLength(s) > 7 && TryParseLoose(s, culture, out var d))
            return Math.Round(d, 7).ToString(culture);

        // Only fractions longer than 7 digits are rounded; for example 8 digits round to 7 in the
        // current culture format.
        return s; // return cleaned string; caller decides how to parse
    }

    /// <summary>
    /// A hopefully foolproof method of validating a floatingpoint representation from a user in the current culture
    /// </summary>
    /// <param name="storage"></param>
    /// <param name="value"></param>
    /// <param name="roundDecimals"></param>
    /// <returns></returns>
    protected bool SetProperty(ref FloatDataModel storage, string value, int roundDecimals = -1)
    {
        // The culture's negative sign lets a lone sign be kept as valid in-progress input.
        var negativeSign = CultureInfo.CurrentCulture.NumberFormat.NegativeSign;
        // Make sure we have only one decimal separator
        value = KeepOnlyFirstDecimalSeparator(value, CultureInfo.CurrentCulture);
        value = IsValueValid(value);

        // Text that does not parse gives NaN, which stands for "no number".
        var newValue = float.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out var result)
            ? result
            : float.NaN;
        // Unparseable text other than empty or a lone sign leaves storage untouched and returns
        // false, so the user's typed text is not overwritten.
        if (newValue.Equals(float.NaN) && !string.IsNullOrEmpty(value) && !value.Equals(negativeSign))
        {
            // Preserve input (Stringency Input/Batch/Communication)
            return false;
        }

        // Truncation runs toward zero, not rounding: 1.239 with 2 decimals gives 1.23 and -1.239
        // gives -1.23.
        if (roundDecimals != -1 && !newValue.Equals(float.NaN))
        {
            newValue = (float)(float)RoundDown((decimal)newValue, roundDecimals);
        }

        // An empty field or a lone sign gives NaN, which shows as an empty representation.
        storage.Representation = float.IsNaN(newValue)
            ? string.Empty
            : newValue.ToString("G", CultureInfo.CurrentCulture);

        // This must run after Representation is set, since it patches the formatted text to keep
        // what is being typed.
        HandleSpecialCharacters(storage, value, newValue, negativeSign, roundDecimals);

        var val = storage.Value;
        // Goes through the generic overload, which raises change notification and re-runs the
        // validation rules.
        var hasChanged = SetProperty(ref val, newValue);
        storage.Value = val;
        return hasChanged;
    }

    /// <summary>
    /// As above; when the value changed, <paramref name="onChanged"/> then gets the name of the property that was set.
    /// </summary>
    protected bool SetProperty(ref FloatDataModel storage, string value, Action<string> onChanged,
        [CallerMemberName] string propertyName = null)
    {
        var hasChanged = SetProperty(ref storage, value);
        if (hasChanged)
        {
            onChanged(propertyName);
        }

        return hasChanged;
    }

    private decimal RoundDown(decimal i, double decimalPlaces)
    {
        // For example, with 2 places the power is 100 and 1.239 becomes floor(123.9)/100 = 1.23.
        var power = Convert.ToDecimal(Math.Pow(10, decimalPlaces));
        return i < 0 ? Math.Ceiling(i * power) / power : Math.Floor(i * power) / power;
    }

    /// <summary>
    /// Things like writing decimal separator at end of string or a trailing 0
    /// </summary>
    /// <param name="storage"></param>
    /// <param name="value"></param>
    /// <param name="newValue"></param>
    /// <param name="roundDecimals"></param>
    private void HandleSpecialCharacters(FloatDataModel storage, string value, float newValue, string negativeSign, int roundDecimals)
    {
        var decimalSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
        if (value.Contains(decimalSeparator)
            && !float.IsNaN(newValue))
        {
            // Handle mid typing
            // If ends with decimal separator, hotfix repre
            if (value.EndsWith(decimalSeparator))
                storage.Representation += decimalSeparator;

            // For zero, the raw text is shown, so "0.0" does not collapse to "0".
            if (MathF.Abs(newValue) <= 0f)
                storage.Representation = value;

            // Trailing zeros are dropped by "G" formatting, so the raw text is kept, cut to
            // roundDecimals fraction digits when that is set.
            if (value.EndsWith("0"))
            {
                // To fix rounding
                var split = value.Split(decimalSeparator[0]);
                if (roundDecimals != -1 && split[1].Length > roundDecimals)
                    storage.Representation = split[0] + decimalSeparator + split[1].Substring(0, roundDecimals);
                else
                    storage.Representation = value;
            }
        }

        // "-0" formats without a sign, so the sign is put back to match the typed text.
        if (value.StartsWith(negativeSign) && !storage.Representation.Contains(negativeSign))
            storage.Representation = storage.Representation.Insert(0, negativeSign);
    }

    protected override bool SetProperty<T>(ref T storage, T value, string propertyName = null)
    {
        var hasChanged = base.SetProperty(ref storage, value, propertyName);
        // Every property change re-validates all rules on a pool thread, so ErrorsChanged can be
        // raised off the UI thread.
        Task.Run(() => ApplyRules());
        return hasChanged;
    }

    private readonly IDictionary<string, List<string>> _errors = new Dictionary<string, List<string>>();
    protected readonly RuleCollection<TViewModel> Rules = new RuleCollection<TViewModel>();
    public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

    /// <inheritdoc />
    public IEnumerable GetErrors(string propertyName)
    {
        lock (_errorLock)
        {
            // A null or unknown property name gives an empty sequence, never null.
            if (propertyName != null && _errors.ContainsKey(propertyName)) return _errors[propertyName].ToList();

            return Enumerable.Empty<object>();
        }
    }

    private void ApplyRules()
    {
        for (var i = 0; i < Rules.Count; i++)
            ApplyRules(Rules[i].PropertyName);
    }

    protected bool IsValid(params string[] propertyNames)
    {
        return propertyNames.All(ApplyRules);
    }

    /// <summary>
    /// Propagate error state
    /// </summary>
    /// <param name="propertyName"></param>
    private bool ApplyRules(string propertyName)
    {
        // Rules are evaluated outside the lock; only the error dictionary is guarded.
        var result = Rules.Apply((TViewModel)this, propertyName).ToList();

        lock (_errorLock)
        {
            // A property with no errors has no dictionary entry, so HasErrors depends on an
            // entry's presence, not on its list being empty.
            if (result.Count > 0)
                PropagateError(propertyName, result);
            else if (_errors.ContainsKey(propertyName))
                ClearError(propertyName);
        }

        return result.Count == 0;
    }

    private void ClearError(string propertyName)
    {
        _errors.Remove(propertyName);
        OnErrorsChanged(propertyName);
    }

    private void PropagateError(string propertyName, IList<string> errors)
    {
        // The existing list is reused and cleared; GetErrors returns copies, so earlier results
        // keep the errors they were given.
        if (_errors.ContainsKey(propertyName))
            _errors[propertyName].Clear();
        else
            _errors.Add(propertyName, new List<string>());

        _errors[propertyName].AddRange(errors);
        OnErrorsChanged(propertyName);
    }

    private object _errorLock = new();

    /// <inheritdoc />
    public bool HasErrors
    {
        get
        {
            lock (_errorLock)
            {
                return _errors.Count > 0;
            }
        }
    }

    /// <summary>Raises the <see cref="ErrorsChanged" /> event.</summary>
    /// <param name="propertyName">The name of the property.</param>
    private void OnErrorsChanged([CallerMemberName] string propertyName = null)
    {
        ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
    }

}
