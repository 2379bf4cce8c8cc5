using System.Text.RegularExpressions;

namespace NormeRex.ExcelAddins.MyCurveFits
{
    /// <summary>
    /// Represents error template for the MyCurveFit Excel plugin.
    /// </summary>
    public sealed record ErrorTemplate
    {
        private readonly int code;
        private readonly string template;
        private readonly string regexPattern;

        /// <summary>
        /// Accesses the code.
        /// </summary>
        public int Code => code;

        /// <summary>
        /// Accesses the template.
        /// </summary>
        public string Template => template;

        /// <summary>
        /// Accesses the regex pattern.
        /// </summary>
        public string RegexPattern => regexPattern;

        /// <summary>
        /// Creates an instance of the <see cref="ErrorTemplate"/> class.
        /// </summary>
        /// <param name="code">The error code.</param>
        /// <param name="template">The error string to use.</param>
        /// <param name="regex">The regular expression pattern to use when formatting the error string. If set to null, the pattern will be auto-generated based on the template.</param>
        public ErrorTemplate(int code, string template, string regex = null)
        {
            this.code = code;
            this.template = template;
            // Without a pattern, the escaped template matches only the literal template text,
            // placeholders included, e.g. "Fit {0}" gives "Fit\ \{0}". A null template is replaced
            // by an empty string here because Regex.Escape throws on null.
            this.regexPattern = regex ?? Regex.Escape(template ?? string.Empty);
        }
    }
}
