namespace Extreme.Mathematics
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// The exception thrown when the dimensions of two arguments (vectors, matrices, arrays) do not match.
    /// </summary>
    [Serializable]
    public class DimensionMismatchException : ArgumentException
    {
        public DimensionMismatchException() : base("Dimension mismatch.")
        {
        }

        public DimensionMismatchException(string message) : base(message)
        {
        }

        public DimensionMismatchException(string paramName, string otherParamName)
            : this(DimensionType.Length, paramName, DimensionType.Length, otherParamName)
        {
        }

        public DimensionMismatchException(string paramName, DimensionType dimension)
            : this(dimension, paramName, dimension)
        {
        }

        public DimensionMismatchException(DimensionType dimension, string paramName, string message)
            : base(message, paramName)
        {
        }

        public DimensionMismatchException(DimensionType dimension, string paramName, DimensionType otherDimension)
            : this(dimension, paramName, otherDimension, null)
        {
        }

        public DimensionMismatchException(DimensionType dimension, string paramName, DimensionType otherDimension, string otherParamName)
            : this(null, null, dimension, paramName, otherDimension, otherParamName)
        {
        }

        public DimensionMismatchException(string message, Exception innerException,
            DimensionType dimension, string paramName, DimensionType otherDimension, string otherParamName)
            : base(message ?? Describe(dimension, paramName, otherDimension, otherParamName), paramName, innerException)
        {
        }

        protected DimensionMismatchException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public static DimensionMismatchException Row(string paramName) { return new DimensionMismatchException(DimensionType.Row, paramName, DimensionType.Row); }
        public static DimensionMismatchException Row(string paramName, string otherParamName) { return new DimensionMismatchException(DimensionType.Row, paramName, DimensionType.Row, otherParamName); }
        public static DimensionMismatchException Column(string paramName) { return new DimensionMismatchException(DimensionType.Column, paramName, DimensionType.Column); }
        public static DimensionMismatchException Column(string paramName, string otherParamName) { return new DimensionMismatchException(DimensionType.Column, paramName, DimensionType.Column, otherParamName); }
        public static DimensionMismatchException MustBeEqualArgument(string paramName, string otherParamName) { return new DimensionMismatchException(paramName, otherParamName); }

        static string Describe(DimensionType dimension, string paramName, DimensionType otherDimension, string otherParamName)
        {
            return string.Format("Dimension mismatch: the {0} of '{1}' does not match the {2} of {3}.",
                Name(dimension), paramName, Name(otherDimension), string.IsNullOrEmpty(otherParamName) ? "the other operand" : "'" + otherParamName + "'");
        }

        static string Name(DimensionType dimension)
        {
            switch (dimension)
            {
                case DimensionType.Row: return "number of rows";
                case DimensionType.Column: return "number of columns";
                case DimensionType.Length: return "length";
                default: return "size";
            }
        }
    }
}
