namespace NormeRex.ExcelAddins.MyCurveFits
{
    /// <summary>
    /// Represents error definitions for the MyCurveFit Excel plugin.
    /// Represents an error definition with a fixed error.
    /// </summary>
    public sealed record FixedErrorDefinition : ErrorDefinitionBase
    {
        private readonly string error;

        /// <summary>
        /// Accesses the error message associated with the error code.
        /// </summary>
        public string Error => error;

        /// <summary>
        /// Creates an instance of the <see cref="FixedErrorDefinition"/> class.
        /// </summary>
        /// <param name="code">The error code.</param>
        /// <param name="error">The error message associated with the error code.</param>
        public FixedErrorDefinition(int code, string error) : base(code, error)
        {
            // The base also receives the message as its only format value. FormatValues then
            // always holds exactly one element, equal to Error, even when the message is null.
            this.error = error;
        }
    }
}
