namespace Extreme
{
    using Extreme.Mathematics;
    using Extreme.Mathematics.LinearAlgebra;
    using System;

    internal static partial class ExceptionFactory
    {
        /// <summary>Returns the exception for bounds that do not increase.</summary>
        public static ArgumentException BoundsNotIncreasing()
        {
            return new ArgumentException("The bounds must be strictly increasing.");
        }

        /// <summary>
        /// Returns the exception for mismatching row dimensions.
        /// </summary>
        /// <param name="paramName">The parameter name for the possible exception.</param>
        /// <returns>An instance of <see cref="DimensionMismatchException"/>.</returns>
        public static DimensionMismatchException RowMismatch(string paramName)
        {
            return new DimensionMismatchException(DimensionType.Row, paramName, DimensionType.Row);
        }

        /// <summary>
        /// Without a first name, the single-name form is used with the second name.
        /// </summary>
        public static DimensionMismatchException RowMismatch(string a, string b)
        {
            if (String.IsNullOrEmpty(a))
            {
                return ExceptionFactory.RowMismatch(b);
            }
            else
            {
                // The names are given as second then first, which is the reverse of the order used
                // in ColumnMismatch.
                return new DimensionMismatchException(DimensionType.Row, b, DimensionType.Row, a);
            }
        }

        /// <summary>
        /// Returns the exception for mismatching column dimensions.
        /// </summary>
        /// <param name="paramName">The parameter name for the possible exception.</param>
        /// <returns>An instance of <see cref="DimensionMismatchException"/>.</returns>
        public static DimensionMismatchException ColumnMismatch(string paramName)
        {
            return new DimensionMismatchException(DimensionType.Column, paramName, DimensionType.Column);
        }

        public static DimensionMismatchException ColumnMismatch(
            string paramName, string secondParamName)
        {
            if (String.IsNullOrEmpty(paramName))
            {
                return ExceptionFactory.ColumnMismatch(secondParamName);
            }
            else
            {
                return new DimensionMismatchException(
                    DimensionType.Column, paramName,
                    DimensionType.Column, secondParamName);
            }
        }

        /// <summary>
        /// Returns the exception for a matrix that is not square.
        /// </summary>
        /// <param name="paramName">The parameter name for the possible exception.</param>
        /// <returns>An instance of <see cref="DimensionMismatchException"/>.</returns>
        public static DimensionMismatchException NotSquare(string paramName)
        {
            if (String.IsNullOrEmpty(paramName))
            {
                // With no parameter name, the message refers to the instance, and the dimension
                // names are left empty.
                return new DimensionMismatchException(
                    Resources.GetString("matrixNotSquareInstance"), null,
                    DimensionType.Row, String.Empty,
                    DimensionType.Column, String.Empty);
            }
            else
            {
                return new DimensionMismatchException(
                    Resources.GetString("matrixNotSquare"), null,
                    DimensionType.Row, paramName,
                    DimensionType.Column, paramName);
            }
        }

        public static DimensionMismatchException NotSquare()
        {
            return new DimensionMismatchException(
                Extreme.HC.O("matrixNotSquareInstance"), null,
                DimensionType.Row, String.Empty,
                DimensionType.Column, String.Empty);
        }


        public static DimensionMismatchException LengthMismatch(string paramName)
        {
            return new DimensionMismatchException(DimensionType.Length, paramName, DimensionType.Length);
        }

        public static DimensionMismatchException LengthMismatch(
            string paramName, string secondParamName)
        {
            return new DimensionMismatchException(DimensionType.Length, paramName,
                DimensionType.Length, secondParamName);
        }

        /// <summary>
        /// Throws the exception for a collection that has no sample.
        /// </summary>
        /// <exception cref="InvalidOperationException">Always thrown.</exception>
        public static void ThrowNoSample()
        {
            // This method always throws. It returns void so it can be called as a statement.
            throw new InvalidOperationException(
                Resources.GetString("testOneNoSample"));
        }
    }
}
