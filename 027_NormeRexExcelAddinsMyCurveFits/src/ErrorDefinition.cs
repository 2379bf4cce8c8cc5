/*
 * A sealed record for error definitions made of a code plus string format values; its equality,
 * hashing and member printing all defer to the base record.
 */
using System.Text;

namespace NormeRex.ExcelAddins.MyCurveFits
{
    public sealed record ErrorDefinition : ErrorDefinitionBase
    {
        public ErrorDefinition(int code, params string[] formatValues) : base(code, formatValues)
        {
        }

        /// <summary>
        /// Produces the usual record form "ErrorDefinition { ... }", adding a space before the
        /// closing brace only when members were printed.
        /// </summary>
        public override string ToString()
        {
            var stringBuilder = new StringBuilder();

            stringBuilder.Append(nameof(ErrorDefinition));
            stringBuilder.Append(" { ");

            if (PrintMembers(stringBuilder))
            {
                stringBuilder.Append(' ');
            }

            stringBuilder.Append('}');

            return stringBuilder.ToString();
        }

        protected override bool PrintMembers(StringBuilder builder)
        {
            return base.PrintMembers(builder);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// The same instance returns true at once; otherwise the base record does the comparison.
        /// </summary>
        public bool Equals(ErrorDefinition other)
        {
            return ReferenceEquals(this, other) || base.Equals(other);
        }

        /// <summary>
        /// Copy constructor used by with-expressions.
        /// </summary>
        private ErrorDefinition(ErrorDefinition original) : base(original)
        {
        }
    }
}
