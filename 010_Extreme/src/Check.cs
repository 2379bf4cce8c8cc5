namespace Extreme
{
    using Extreme.Mathematics;
    using Extreme.Mathematics.LinearAlgebra;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Argument checks that throw the exception type described in each method.
    /// </summary>
    internal static partial class Check
    {
        #region Argument Checking

        /// <summary>
        /// Checks that <paramref name="a"/> is <c>null</c> and raises an 
        /// exception if it is.
        /// </summary>
        /// <param name="a">An object to check.</param>
        /// <param name="b">The parameter name for the exception raised if 
        /// <paramref name="a"/> is <c>null</c>.</param>
        /// <exception cref="ArgumentNullException">The value of 
        /// <paramref name="a"/> is <c>null</c>.</exception>
        public static void NotNull(
            object a,
            string b)
        {
            if (a == null)
            {
                throw new ArgumentNullException(b);
            }
        }

        /// <summary>
        /// Checks that the specified argument is within the specified bounds.
        /// </summary>
        /// <param name="a">The argument to test.</param>
        /// <param name="b">The lower bound of the test (inclusive).</param>
        /// <param name="c">The upper bound of the test (exclusive).</param>
        /// <param name="e">The parameter name for an exception thrown if the 
        /// test fails.</param>
        /// <exception cref="ArgumentOutOfRangeException">The test fails.</exception>
        public static void InRange(int a, int b, int c, string e)
        {
            // The range is half-open, [b, c). A value equal to c fails.
            if ((a < b) || (a >= c))
            {
                throw new ArgumentOutOfRangeException(e);
            }
        }

        /// <summary>
        /// Checks that the <paramref name="length"/> elements from <paramref name="startIndex"/> lie inside an array
        /// of <paramref name="arrayLength"/> elements.
        /// </summary>
        public static void ArraySegment(string name, int arrayLength, int startIndex, int length)
        {
            if (startIndex < 0 || length < 0 || startIndex + length > arrayLength)
            {
                throw new ArgumentOutOfRangeException(name);
            }
        }

        /// <summary>
        /// Checks the argument against a lower bound.
        /// </summary>
        /// <param name="a">The argument to check.</param>
        /// <param name="b">The lower bound (inclusive).</param>
        /// <param name="c">The parameter name for an exception if the check fails.</param>
        /// <exception cref="ArgumentOutOfRangeException">The check fails.</exception>
        public static void AtLeast(int a, int b, string c)
        {
            if (a < b)
            {
                throw new ArgumentOutOfRangeException(c);
            }
        }

        /// <summary>
        /// The message comes from the "propertyNotNegative" resource formatted with c, and it is
        /// passed as the paramName argument of ArgumentOutOfRangeException, not as its message. The
        /// parameter e is not used.
        /// </summary>
        public static void AtLeast(
            int a,
            int b,
            string c,
            string e)
        {
            if (a < b)
            {
                string message = Resources.GetString("propertyNotNegative");
                string paramMessage = String.Format(System.Globalization.CultureInfo.CurrentCulture,
                    message, c);
                throw new ArgumentOutOfRangeException(paramMessage);
            }
        }

        /// <summary>
        /// Checks the argument against a lower bound.
        /// </summary>
        /// <param name="a">The argument to check.</param>
        /// <param name="b">The lower bound (inclusive).</param>
        /// <param name="c">The parameter name for an exception if the check fails.</param>
        /// <exception cref="ArgumentOutOfRangeException">The check fails.</exception>
        public static void AtLeast(double a, double b, string c)
        {
            // A NaN argument fails every comparison, so it passes this check.
            if (a < b)
            {
                throw new ArgumentOutOfRangeException(c);
            }
        }

        /// <summary>
        /// As with the int overload, the formatted text goes into paramName and e is not used.
        /// </summary>
        public static void AtLeast(double a, double b, string c, string e)
        {
            if (a < b)
            {
                string message = Resources.GetString("propertyNotNegative");
                string paramMessage = String.Format(System.Globalization.CultureInfo.CurrentCulture,
                    message, c);
                throw new ArgumentOutOfRangeException(paramMessage);
            }
        }

        /// <summary>
        /// Checks that the length of the parameter array is that specified.
        /// </summary>
        /// <param name="a">The array under test.</param>
        /// <param name="b">The minimum length.</param>
        /// <param name="c">The parameter name for any exception thrown if the
        /// check fails.</param>
        /// <exception cref="DimensionMismatchException">The check fails.</exception>
        public static void MinimumLength(Array a, int b, string c)
        {
            if (a.Length < b)
            {
                throw new DimensionMismatchException(
                    DimensionType.Length, c,
                    String.Format(System.Globalization.CultureInfo.CurrentCulture,
                    Resources.GetString("dimensionMismatchNotEnoughElements"), c));
            }
        }

        /// <summary>
        /// Checks that the length of the parameter vector is that specified.
        /// </summary>
        /// <param name="a">The vector under test.</param>
        /// <param name="b">The minimum length.</param>
        /// <param name="c">The parameter name for any exception thrown if the
        /// check fails.</param>
        /// <exception cref="DimensionMismatchException">The check fails.</exception>
        public static void MinimumLength(IVector a, int b, string c)
        {
            if (a.Length < b)
            {
                throw new DimensionMismatchException(
                    DimensionType.Length, c,
                    String.Format(System.Globalization.CultureInfo.CurrentCulture,
                    Resources.GetString("dimensionMismatchNotEnoughElements"), c));
            }
        }

        /// <summary>
        /// Checks that the argument is a square matrix.
        /// </summary>
        /// <param name="a">The matrix to check.</param>
        /// <param name="b">The name of the parameter.</param>
        /// <exception cref="DimensionMismatchException">
        /// <paramref name="a"/> is not a square matrix.
        /// </exception>
        public static void IsSquare(
            BN a,
            string b = null)
        {
            if (a.RowCount != a.ColumnCount)
            {
                // With a null or empty name, the factory returns the instance form of the message.
                throw ExceptionFactory.NotSquare(b);
            }
        }

        /// <summary>
        /// Checks that the two arguments are not null and have the same dimensions.
        /// </summary>
        /// <param name="a">The first matrix to check.</param>
        /// <param name="b">The parameter name for the first matrix if it fails the test.</param>
        /// <param name="c">The second matrix to check.</param>
        /// <param name="e">The parameter name for the second matrix if it fails the test.</param>
        /// <exception cref="DimensionMismatchException">
        /// <para>-or-</para>
        /// <para><paramref name="a"/> is not of the same dimensions as <paramref name="c"/>.</para>
        /// </exception>
        public static void SameDimensions(BN a, string b, BN c, string e)
        {
            // Null checks come first, so a null argument is reported as ArgumentNullException, not
            // as a dimension mismatch.
            Check.NotNull(a, b);
            Check.NotNull(c, e);
            // Rows are compared before columns, so when both differ, a row mismatch is reported.
            if (a.RowCount != c.RowCount)
            {
                throw ExceptionFactory.RowMismatch(b, e);
            }
            if (a.ColumnCount != c.ColumnCount)
            {
                throw ExceptionFactory.ColumnMismatch(b, e);
            }
        }

        /// <summary>
        /// Checks that the two arguments are not null and have the same length.
        /// </summary>
        /// <param name="a">The first collection to test.</param>
        /// <param name="b">The parameter name if the first collection fails.</param>
        /// <param name="c">The second collection to test.</param>
        /// <param name="e">The parameter name if the second collection fails.</param>
        /// <exception cref="DimensionMismatchException">
        /// <para><paramref name="a"/> has a different number of elements from 
        /// <paramref name="c"/>.</para>
        /// </exception>
        public static void SameCount<A, T1>(IList<A> a, string b, IList<T1> c, string e)
        {
            Check.NotNull(a, b);
            Check.NotNull(c, e);
            if (a.Count != c.Count)
            {
                throw ExceptionFactory.LengthMismatch(b, e);
            }
        }

        /// <summary>
        /// Checks that the two arguments are not null and have the same length.
        /// </summary>
        /// <param name="a">The first vector to check.</param>
        /// <param name="b">The parameter name for the first vector if it fails the test.</param>
        /// <param name="c">The second vector to check.</param>
        /// <param name="e">The parameter name for the second vector if it fails the test.</param>
        /// <exception cref="DimensionMismatchException">
        /// <para>-or-</para>
        /// <para><paramref name="a"/> has a different length from 
        /// <paramref name="c"/>.</para>
        /// </exception>
        public static void SameLength(IVector a, string b, IVector c, string e)
        {
            Check.NotNull(a, b);
            Check.NotNull(c, e);
            if (a.Length != c.Length)
            {
                throw ExceptionFactory.LengthMismatch(b, e);
            }
        }

        /// <summary>
        /// Checks that the second argument is not null and that both have the same length.
        /// </summary>
        /// <param name="a">The first vector to check.</param>
        /// <param name="b">The second vector to check.</param>
        /// <param name="c">The parameter name for the second vector if it fails the test.</param>
        /// <exception cref="DimensionMismatchException">
        /// <para>-or-</para>
        /// <para><paramref name="a"/> has a different length from 
        /// <paramref name="b"/>.</para>
        /// </exception>
        public static void SameLength(IVector a, IVector b, string c)
        {
            // The argument a is not checked for null, so a null a throws NullReferenceException at
            // the length check.
            Check.NotNull(b, c);
            if (a.Length != b.Length)
            {
                throw ExceptionFactory.LengthMismatch(c);
            }
        }

        /// <summary>
        /// Checks that the length of the parameter vector is that specified.
        /// </summary>
        /// <param name="a">The vector under test.</param>
        /// <param name="b">The minimum length.</param>
        /// <param name="c">The parameter name for an exception if the check fails.</param>
        /// <exception cref="DimensionMismatchException">The check fails.</exception>
        public static void EnoughElements(IVector a, int b, string c)
        {
            if (a.Length < b)
            {
                throw new DimensionMismatchException(
                    DimensionType.Length, c,
                    String.Format(System.Globalization.CultureInfo.CurrentCulture,
                    Resources.GetString("dimensionMismatchNotEnoughElements"), c));
            }
        }

        /// <summary>
        /// Checks that the length of the parameter array is that specified.
        /// </summary>
        /// <param name="a">The array under test.</param>
        /// <param name="b">The minimum length.</param>
        /// <param name="c">The parameter name for any exception thrown if the
        /// check fails.</param>
        /// <exception cref="DimensionMismatchException">The check fails.</exception>
        public static void EnoughElements(Array a, int b, string c)
        {
            if (a.Length < b)
            {
                throw new DimensionMismatchException(
                    DimensionType.Length, c,
                    String.Format(System.Globalization.CultureInfo.CurrentCulture,
                    Resources.GetString("dimensionMismatchNotEnoughElements"), c));
            }
        }

        /// <summary>
        /// Checks that an array permits the specified mutability.
        /// </summary>
        /// <param name="a">The array attributes to validate.</param>
        /// <param name="b">The required mutability.</param>
        /// <exception cref="InvalidOperationException"><paramref name="b"/> is 
        /// greater than the mutability specified by the <paramref name="a"/>.</exception>
        public static void PermitsMutability(ArrayAttributes a, ArrayMutability b)
        {
            var mutability = a.Mutability;
            // Mutability is a flag set. The check fails if b has any flag that the array's
            // mutability lacks.
            if ((mutability | b) != mutability)
            {
                throw new InvalidOperationException(
                    "The requested mutability is greater than the mutability of the array.");
            }
        }

        #endregion

        /// <summary>
        /// Zero rows or columns are allowed, and only negative counts are rejected.
        /// </summary>
        public static void MatrixDimensions(int a, int b)
        {
            Check.AtLeast(a, 0, "rowCount");
            Check.AtLeast(b, 0, "columnCount");
        }
    }
}
