/*
 * Holds shared values for a UI module: the CSV delimiters and comment marker, numeric menu item
 * ids, file dialog filters with their default extensions, timing for repeated property reads, and
 * a float format. It also offers two helpers: one reads an enum member's Description text, and one
 * rewrites a number string typed in either decimal convention into the current culture's float
 * text. The nested class holds numeric event codes.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace GeneralModuleUi;

public static class GeneralModuleUiConstants
{
    /// <summary>
    /// Both comma and semicolon count as field separators, so a file may use either.
    /// </summary>
    public static readonly char[] CsvDelimiter = [',', ';'];
    public static readonly char[] CsvCommentTokens = ['#'];
    
    /// <summary>
    /// The menu ids run from 0 to 11 without gaps, so a new item needs a value not already taken
    /// here.
    /// </summary>
    public const int ReadValuesFromDeviceMenuItemId = 0;
    public const int ImportFileMenuItemId = 1;
    public const int ExportFileMenuItemId = 2;
    public const int PersistenceMenuItemId = 3;
    public const int PopulateByDefaultValues = 4;
    public const int ChangeConfigurationMenuItemId = 5;
    public const int OpenSettingsMenuItemId = 6;
    public const int ExportReadableFormMenuItemId = 7;
    public const int ConfigureLimitsMenuItemId = 8;
    public const int EnableDisableEditing = 9;
    public const int LoadVectorPatternUnitDemoId = 10;
    public const int CycleThroughMultipleTrajectoriesId = 11;

    public const string CsvExtension = ".csv";
    public const string CsvDialogFilter = "Comma-separated values (.csv)|*.csv";

    public const string BinaryExtension = ".bin";
    public const string BinaryDialogFilter ="Binary file (*.bin)|*.bin";
    
    public const string TxtDialogFilter ="Txt files (*.txt)|*.txt";
    
    public const string BstrExtension = ".bstr";
    public const string BstrDialogFilter = "Basic string or binary string (.bstr)|*.bstr";
    
    public const string JsonFileDialogFilter ="Json-Files (.json)|*.json";
    public const string JsonFileDefaultExt = ".json";

    public const string JpgFileDialogFilter = "JPG |*.jpg";
    public const string JpgFileDialogExtension = ".jpg";
    
    public const string PngFileDialogFilter = "PNG |*.png";
    public const string PngFileExtension = ".png";

    public const string DefaultExportFileName = "ExportFile";
    public const int BytesPerEepromRow = 8;

    /// Delay between two read attempts of a property 
    public const int PropertyStabilityDelay = 100;
    
    /// Total attempts of a settled property reading attempt is (PropertyStabilityTries + 1)
    public const int PropertyStabilityTries = 3;
    
    /// Format of float values
    public const String FloatFormat = "G";
    
    /// <summary>
    /// Returns the text of the enum value's Description attribute, or the value's name if it has none.
    /// </summary>
    public static string ToDescriptionString(this Enum value)
    {
        // The lookup works for a value that names a single enum member, because value.ToString()
        // must match a field name.
        var field = value.GetType().GetField(value.ToString())!;
        var attributes = (DescriptionAttribute[])
            field.GetCustomAttributes(typeof(DescriptionAttribute), false);
        // Only the first Description attribute counts, and inherited attributes are not searched.
        return attributes.Length > 0
            ? attributes[0].Description
            : value.ToString();
    }

    /// <summary>
    /// Converts any "double-like" string into float-formatted string in current culture.
    /// </summary>
    public static string? DoubleStringToFloatString(string? value)
    {
        // Null, empty or blank input gives an empty string, not null.
        if (string.IsNullOrWhiteSpace(value))
            return String.Empty;

        value = value.Trim();

        const NumberStyles style = NumberStyles.AllowLeadingWhite
                                   | NumberStyles.AllowTrailingWhite
                                   | NumberStyles.AllowLeadingSign
                                   | NumberStyles.AllowDecimalPoint
                                   | NumberStyles.AllowThousands
                                   | NumberStyles.AllowExponent;

        CultureInfo current = CultureInfo.CurrentCulture;

        // The first try uses the current culture without grouping, so that a separator is read
        // only as the decimal point.
        if (Double.TryParse(value, style & ~NumberStyles.AllowThousands, current, out double parsed))
            return ((float)parsed).ToString(current);

        // Second try, with a dot as decimal point: under a culture using a decimal comma, "1.5"
        // fails the first try, parses here as 1.5 and comes back as "1,5".
        if (Double.TryParse(value, style, CultureInfo.InvariantCulture, out parsed))
            return ((float)parsed).ToString(current);

        // This double supposed to be in another format -
        // replacing the other separator with the current one.
        var currSep = current.NumberFormat.NumberDecimalSeparator;
        // If the current separator is not a comma, a comma is the one swapped out, even when the
        // current separator is not a dot either.
        var altSep = currSep == "," ? "." : ",";
        var converted = value.Replace(altSep, currSep);

        if (Double.TryParse(converted, style, current, out parsed))
            return ((float)parsed).ToString(current);

        // Grouped input in the current culture, such as "1.234,5" where the decimal separator is a comma.
        if (Double.TryParse(value, style, current, out parsed))
            return ((float)parsed).ToString(current);
        
        // When every parse fails, the trimmed input comes back unchanged, so the result may not be
        // a number.
        return value;
    }

    /// <summary>
    /// The codes are long values from 0 to 7, with 0 as the default event.
    /// </summary>
    public static class SharedEventCodes
    {
        public const long DefaultEvent = 0;
        public const long ReadValuesFromDeviceCode = 1;
        public const long DisableYAxis = 2;
        public const long ReloadSettings = 3;
        public const long PopulateSettings = 4;
        public const long SetControlMode = 5;
        public const long ReadMinMaxCurrent = 6;
        public const long RefreshOpticalStabilization = 7; 
    }
}
