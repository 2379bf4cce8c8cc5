/*
 * Supplies built-in message templates keyed by numeric error code, each paired with a regular
 * expression that recognises text produced from that template. Get acts as a fallback source of
 * templates and returns null for unknown codes, so a composite lookup can move on.
 * IsDefaultErrorTemplate lets callers check whether a string still looks like the built-in text
 * for a code. The lookup table is an instance field built from shared static templates, so each
 * provider instance holds its own dictionary over the same template objects.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace NormeRex.ExcelAddins.MyCurveFits
{
    internal class DefaultErrorTemplateProvider : IDefaultErrorTemplateProvider
    {
        /// <summary>
        /// Keys are taken from each template's own Code, so a key and its template cannot disagree,
        /// and two templates with the same code would make this initializer throw when the provider
        /// is constructed. The static templates below are referenced before their declaration,
        /// which works because static fields are initialized before any instance field initializer
        /// reads them.
        /// </summary>
        private readonly Dictionary<int, ErrorTemplate> _errorTemplates = new Dictionary<int, ErrorTemplate>
        {
            {
                UnexpectedError.Code,
                UnexpectedError
            },
            {
                InvalidLicense.Code,
                InvalidLicense
            },
            {
                ArgumentNotString.Code,
                ArgumentNotString
            },
            {
                ArgumentNotArray.Code,
                ArgumentNotArray
            },
            {
                ArgumentNotDouble.Code,
                ArgumentNotDouble
            },
            {
                ArgumentNotEnum.Code,
                ArgumentNotEnum
            },
            {
                ArgumentNotBoolean.Code,
                ArgumentNotBoolean
            },
            {
                CalibratorsLengthMismatch.Code,
                CalibratorsLengthMismatch
            },
            {
                WeightsLengthMismatch.Code,
                WeightsLengthMismatch
            },
            {
                NoFitDataPoints.Code,
                NoFitDataPoints
            },
            {
                EstimatesSizeMismatch.Code,
                EstimatesSizeMismatch
            },
            {
                AdvancesEstimatesSizeMismatch.Code,
                AdvancesEstimatesSizeMismatch
            },
            {
                CoefficientsSizeMismatch.Code,
                CoefficientsSizeMismatch
            },
            {
                LackOfData.Code,
                LackOfData
            },
            {
                ExcessData.Code,
                ExcessData
            },
            {
                FitFailed.Code,
                FitFailed
            },
            {
                CalcFailed.Code,
                CalcFailed
            },
            {
                CalcXNotImplemented.Code,
                CalcXNotImplemented
            }
        };

        /// <summary>
        /// The pattern needs at least one character after the prefix, for example "Unexpected
        /// error: timeout".
        /// </summary>
        private static readonly ErrorTemplate UnexpectedError = new ErrorTemplate(KnownErrorCodes.UnexpectedError,
            "Unexpected error: {0}",
            "Unexpected error: .+");

        private static readonly ErrorTemplate InvalidLicense = new ErrorTemplate(KnownErrorCodes.InvalidLicense,
            "Invalid License.");

        /// <summary>
        /// The pattern matches the filled-in message rather than the raw template: "!?Argument 2
        /// (xValues) must be a string" matches, while text still containing {0} does not, because
        /// \d+ needs digits. To match, an argument name may contain only ASCII letters and
        /// underscores.
        /// </summary>
        private static readonly ErrorTemplate ArgumentNotString = new ErrorTemplate(KnownErrorCodes.ArgumentNotString,
            "!?Argument {0} ({1}) must be a string",
            @"!\?Argument \d+ \([a-zA-Z_]+\) must be a string");

        private static readonly ErrorTemplate ArgumentNotArray = new ErrorTemplate(KnownErrorCodes.ArgumentNotArray,
            "!?Argument {0} ({1}) must be an array range",
            @"!\?Argument \d+ \([a-zA-Z_]+\) must be an array range");

        private static readonly ErrorTemplate ArgumentNotDouble = new ErrorTemplate(KnownErrorCodes.ArgumentNotDouble,
            "!?Argument {0} ({1}) must be a double",
            @"!\?Argument \d+ \([a-zA-Z_]+\) must be a double");

        /// <summary>
        /// Placeholder {2} receives the comma-separated accepted values built in
        /// KnownErrors.ArgumentNotEnum.
        /// </summary>
        public static readonly ErrorTemplate ArgumentNotEnum = new ErrorTemplate(KnownErrorCodes.ArgumentNotEnum,
            "!?Argument {0} ({1}) must be one of the following values: {2}");

        public static readonly ErrorTemplate ArgumentNotBoolean = new ErrorTemplate(KnownErrorCodes.ArgumentNotBoolean,
            "!?Argument {0} ({1}) must be a boolean value");

        private static readonly ErrorTemplate NoFitDataPoints = new ErrorTemplate(KnownErrorCodes.NoFitDataPoints,
            "The number of data points cannot be zero.");

        private static readonly ErrorTemplate CalibratorsLengthMismatch = new ErrorTemplate(
            KnownErrorCodes.CalibratorsLengthMismatch,
            "There must be an equal number of x and y values.");

        private static readonly ErrorTemplate WeightsLengthMismatch = new ErrorTemplate(
            KnownErrorCodes.WeightsLengthMismatch,
            "There must be an equal number of weighted values and calibrators values.");

        /// <summary>
        /// The coefficient-list pattern expects word characters separated by commas, each followed
        /// by at most one whitespace character. This fits the ", " joining used in KnownErrors, as
        /// in "3 cells for the coefficients values: a, b, c."
        /// </summary>
        private static readonly ErrorTemplate EstimatesSizeMismatch = new ErrorTemplate(
            KnownErrorCodes.EstimatesSizeMismatch,
            "The Estimate cell selection should contain {0} cells for the coefficients values: {1}. Cells should contain numeric values to apply or be empty to indicate no setting.",
            @"The Estimate cell selection should contain \d+ cells for the coefficients values: \w+(,\s?\w+)*\. Cells should contain numeric values to apply or be empty to indicate no setting\.");

        private static readonly ErrorTemplate AdvancesEstimatesSizeMismatch = new ErrorTemplate(
            KnownErrorCodes.AdvancedEstimatesSizeMismatch,
            "The Estimate/Constraints cell selection should be 3 columns wide with {0} rows. Rows correspond to the coefficients: {1}. Cells should contain numeric values to apply or be empty to indicate no setting.",
            @"The Estimate/Constraints cell selection should be 3 columns wide with \d+ rows\. Rows correspond to the coefficients: \w+(,\s?\w+)*\. Cells should contain numeric values to apply or be empty to indicate no setting\.");

        private static readonly ErrorTemplate CoefficientsSizeMismatch = new ErrorTemplate(
            KnownErrorCodes.CoefficientsSizeMismatch,
            "The number of equation coefficients must be equal to the number of input coefficients values.");

        /// <summary>
        /// Patterns are not anchored, so longer text that contains the expected sentence still
        /// matches, such as a message with the trailing marker character.
        /// </summary>
        private static readonly ErrorTemplate LackOfData = new ErrorTemplate(KnownErrorCodes.LackOfData,
            "There must be at least {0} data points.",
            @"There must be at least \d+ data points\.");

        private static readonly ErrorTemplate ExcessData = new ErrorTemplate(KnownErrorCodes.ExcessData,
            "There must be no more than {0} data points.",
            @"There must be no more than \d+ data points\.");

        /// <summary>
        /// The template only echoes its single value. The empty pattern matches every string, so
        /// IsDefaultErrorTemplate returns true for any text checked against this code, and the same
        /// holds for CalcFailed.
        /// </summary>
        private static readonly ErrorTemplate FitFailed = new ErrorTemplate(KnownErrorCodes.FitFailed, "{0}", "");

        private static readonly ErrorTemplate CalcFailed = new ErrorTemplate(KnownErrorCodes.CalcFailed, "{0}", "");

        private static readonly ErrorTemplate CalcXNotImplemented = new ErrorTemplate(KnownErrorCodes.CalcXNotImplemented,
            "No CalcX implementation currently.");

        /// <summary>
        /// The lookup uses only Code, so any definition with a known code gets the built-in
        /// template, and an unknown code yields null.
        /// </summary>
        public ErrorTemplate Get(ErrorDefinitionBase errorDefinition)
        {
            return _errorTemplates.TryGetValue(errorDefinition.Code, out var errorTemplate) ? errorTemplate : null;
        }

        /// <summary>
        /// Returns false for an unknown code; otherwise the answer depends only on the regex, and
        /// Regex.IsMatch throws if template is null.
        /// </summary>
        public bool IsDefaultErrorTemplate(int code, string template)
        {
            return _errorTemplates.TryGetValue(code, out var errorTemplate) &&
                   Regex.IsMatch(template, errorTemplate.RegexPattern);
        }
    }
}
