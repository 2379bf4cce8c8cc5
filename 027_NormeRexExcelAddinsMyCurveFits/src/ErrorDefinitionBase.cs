namespace NormeRex.ExcelAddins.MyCurveFits
{
    /// <summary>
    /// Represents error definitions for the MyCurveFit Excel plugin.
    /// Represents a standardized error definition.
    /// </summary>
    public abstract record ErrorDefinitionBase
    {
        private readonly int code;
        private readonly string[] formatValues;

        /// <summary>
        /// Get the code for the given error.
        /// </summary>
        public int Code => code;

        /// <summary>
        /// Gets the array of values that replace the placeholders inside the template.
        /// </summary>
        public string[] FormatValues => formatValues;

        /// <summary>
        /// Creates an instance of the <see cref="ErrorDefinitionBase"/> class.
        /// </summary>
        /// <param name="code">The error code.</param>
        /// <param name="formatValues">The values to format the error definition (the values will replace the placeholders inside the template).</param>
        protected ErrorDefinitionBase(int code, params string[] formatValues)
        {
            this.code = code;
            // The array is stored as given, not copied. With no values the params array is empty;
            // an explicit null stays null. Record equality compares this array by reference, not
            // by content.
            this.formatValues = formatValues;
        }
    }
}
