/*
 * Regular expression fragments for matching parts of error templates; AnyStringCollectionRegex
 * accepts comma lists such as "a, b,c", with at most one whitespace character after each comma.
 */
namespace NormeRex.ExcelAddins.MyCurveFits
{
    public static class ErrorTemplateRegexConstants
    {
        public const string AnyNumberRegex = @"\d+";
        public const string AnyStringRegex = @"[a-zA-Z_]+";
        public const string AnyStringCollectionRegex = @"\w+(,\s?\w+)*";
        public const string AnyCharactedRegex = @".+";
        public const string FormatNumberRegex = @"{\d+}";
        public const string NumberOrString = @"((\d+)|([a-zA-Z_]+))";
    }
}
