/*
 * Holds one error template row: two template strings and an optional numeric code, exposed through
 * unvalidated get/set properties.
 */
namespace NormeRex.ExcelAddins.MyCurveFits
{
    internal record ErrorTemplateRow
    {
        /// <summary>
        /// Record equality compares these fields by value.
        /// </summary>
        private string? _defaultTemplate;
        private string? _customTemplate;
        private int? _predefinedTemplateCode;

        /// <summary>
        /// Strings start empty, not null; the code stays null until set.
        /// </summary>
        public ErrorTemplateRow()
        {
            _defaultTemplate = string.Empty;
            _customTemplate = string.Empty;
        }

        public string? DefaultTemplate
        {
            get => _defaultTemplate;
            set => _defaultTemplate = value;
        }

        public string? CustomTemplate
        {
            get => _customTemplate;
            set => _customTemplate = value;
        }

        public int? PredefinedTemplateCode
        {
            get => _predefinedTemplateCode;
            set => _predefinedTemplateCode = value;
        }
    }
}
