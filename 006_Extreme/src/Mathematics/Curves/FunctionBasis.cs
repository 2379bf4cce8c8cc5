using System;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Mathematics.Curves
{
    /// <summary>
    /// Provides a base class for sets of functions that can be used to build linear combinations.
    /// </summary>
    public abstract class FunctionBasis
    {
        private int functionCount;

        /// <summary>
        /// In a derived class, fills the vector with the values of the functions in the basis at the
        /// specified point.
        /// </summary>
        /// <param name="x">The position where the values are needed.</param>
        /// <param name="values">The vector that is filled with the function values.</param>
        public abstract void FillValues(double x, DenseVector<double> values);

        /// <summary>
        /// Initializes a new instance of the <see cref="FunctionBasis"/> class with the
        /// specified function count (vector length).
        /// </summary>
        /// <param name="length">The number of functions in the basis (length of the vectors produced by <see cref="FillValues(Double,DenseVector{Double})"/>.</param>
        protected FunctionBasis(int length)
        {

            if (License.Z())
            {
            }
            this.functionCount = length;
        }

        /// <summary>
        /// Returns the values of the functions in the basis at the specified point.
        /// </summary>
        /// <param name="x">The position where the values are needed.</param>
        /// <returns>The vector of values of the basis functions at the specified point.</returns>
        public DenseVector<double> ValuesAt(double x)
        {
            DenseVector<double> vector = Vector.Create<double>(Length);
            FillValues(x, vector);
            return vector;
        }

        /// <summary>
        /// Returns the values of the derivatives of the functions in the basis at the specified point.
        /// </summary>
        /// <param name="x">The position where the values of the derivatives are needed.</param>
        /// <returns>The vector of values of the derivatives of the basis functions at the specified point.</returns>
        public DenseVector<double> DerivativesAt(double x)
        {
            DenseVector<double> vector = Vector.Create<double>(Length);
            FillDerivatives(x, vector);
            return vector;
        }

        /// <summary>
        /// Fills a matrix with the values of the functions in the basis at all specified points.
        /// </summary>
        /// <param name="xValues">The vector of points where the values of the functions are needed.</param>
        /// <param name="values">The matrix, each column of which is filled with the values of one of the functions in the basis at <paramref name="xValues">all points of the specified vector</paramref>.</param>
        /// <exception cref="ArgumentNullException"><paramref name="xValues"/> or <paramref name="values"/> is null (<see langword="Nothing" /> in Visual Basic).</exception>
        /// <exception cref="DimensionMismatchException">The column count of <paramref name="values"/> is less than the function count (<see cref="Length" />).</exception>
        /// <exception cref="DimensionMismatchException">The row count of <paramref name="values"/> is less than the number of elements (<see cref="NativeVector.Length"/>) in <paramref name="xValues"/>.</exception>
        public void FillValues(Vector<double> xValues, DenseMatrix<double> values)
        {
            CF.O(xValues, "xValues");
            CF.O(values, "values");

            if (values.ColumnCount < Length)
                throw new DimensionMismatchException(DimensionType.Column, "values", Resources.GetString("dimensionMismatchNotEnoughColumns"));

            if (values.RowCount < xValues.Length)
                throw new DimensionMismatchException(DimensionType.Row, "values", Resources.GetString("dimensionMismatchNotEnoughRows"));

            int index = 0;
            // Row i of the matrix gets the basis values at xValues[i]. When the matrix has more
            // rows than xValues, the rows past the last point are left unchanged.
            foreach (DenseVector<double> row in values.Rows)
            {
                if (index == xValues.Length)
                    break;
                FillValues(xValues[index++], row);
            }
        }

        /// <summary>
        /// In a derived class, fills the vector with the values of the derivatives of the functions in the basis at the
        /// specified point.
        /// </summary>
        /// <param name="x">The position where the values of the derivatives are needed.</param>
        /// <param name="derivatives">The vector that is filled with the function derivatives.</param>
        public virtual void FillDerivatives(double x, DenseVector<double> derivatives)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Fills a matrix with the values of the derivatives of the functions in the basis at all specified points.
        /// </summary>
        /// <param name="xValues">The vector of points where the values of the derivatives of the functions are needed.</param>
        /// <param name="derivatives">The matrix, each column of which is filled with the values of the derivatives of one of the functions in the basis at <paramref name="xValues">all points of the specified vector</paramref>.</param>
        /// <exception cref="DimensionMismatchException">The column count of <paramref name="derivatives"/> is less than the function count (<see cref="Length" />).</exception>
        /// <exception cref="DimensionMismatchException">The row count of <paramref name="derivatives"/> is less than the number of elements (<see cref="NativeVector.Length"/>) in <paramref name="xValues"/>.</exception>
        public void FillDerivatives(Vector<double> xValues, DenseMatrix<double> derivatives)
        {
            CF.O(xValues, "xValues");
            CF.O(derivatives, "derivatives");

            if (derivatives.ColumnCount < Length)
                throw new DimensionMismatchException(DimensionType.Column, "derivatives", Resources.GetString("dimensionMismatchNotEnoughColumns"));

            if (derivatives.RowCount < xValues.Length)
                throw new DimensionMismatchException(DimensionType.Row, "derivatives", Resources.GetString("dimensionMismatchNotEnoughRows"));

            int index = 0;
            foreach (DenseVector<double> row in derivatives.Rows)
            {
                if (index == xValues.Length)
                    break;
                FillDerivatives(xValues[index++], row);
            }
        }

        /// <summary>
        /// Gets the number of functions in the basis.
        /// </summary>
        /// <value>The number of functions in the basis.</value>
        public int Length
        {
            get
            {
                return functionCount;
            }
        }

        /// <summary>
        /// Performs an unweighted linear least squares fit of the specified data using the current basis.
        /// </summary>
        /// <param name="xValues">The array of x values.</param>
        /// <param name="yValues">The array of y values.</param>
        /// <param name="numberOfDataPoints">The number of data points to use for the fit.</param>
        /// <returns>The regression function.</returns>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="numberOfDataPoints"/> is less than the basis function count (<see cref="Length"/>).</exception>
        /// <exception cref="ArgumentOutOfRangeException">The length of <paramref name="xValues"/> is less than <paramref name="numberOfDataPoints"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException">The length of <paramref name="yValues"/> is less than <paramref name="numberOfDataPoints"/>.</exception>
        /// <remarks>
        /// <para>
        /// The first <paramref name="numberOfDataPoints"/> points of <paramref name="xValues"/>
        /// and <paramref name="yValues"/> will be used to fit the curve.
        /// </para>
        /// </remarks>
        public virtual LinearCombination LeastSquaresFit(double[] xValues, double[] yValues, int numberOfDataPoints)
        {
            CF.O(xValues, "xValues");
            CF.O(yValues, "yValues");
            // Checks numberOfDataPoints against functionCount as the minimum. The array length
            // checks come next, and only the first numberOfDataPoints entries are used.
            CF.O(numberOfDataPoints, functionCount, "numberOfDataPoints");

            if (xValues.Length < numberOfDataPoints)
                throw new ArgumentOutOfRangeException("numberOfDataPoints");

            if (yValues.Length < numberOfDataPoints)
                throw new ArgumentOutOfRangeException("numberOfDataPoints");

            // Normal equations: a = sum of v*vT and b = sum of y*v, where v holds the basis values
            // at each x. Solving a*c = b gives the least squares coefficients.
            SymmetricMatrix<double> a = Matrix.CreateSymmetric<double>(Length);
            DenseVector<double> b = Vector.Create<double>(Length);
            DenseVector<double> valueVector = Vector.Create<double>(Length);

            for (int i = 0; i < numberOfDataPoints; i++)
            {
                FillValues(xValues[i], valueVector);
                a.AddOuterProduct(valueVector);
                b.AddScaledInPlace(yValues[i], valueVector);
            }

            // Cholesky needs a positive definite a. Dependent basis functions, or too few distinct
            // x values, make it singular.
            CholeskyDecomposition<double> decomposition = a.GetCholeskyDecomposition();

            Vector<double> solution;
            try
            {
                // Both solver failures are reported as a single loss-of-precision error so callers
                // handle one exception type.
                solution = decomposition.Solve(b, true);
            }
            catch (Extreme.Mathematics.LinearAlgebra.MatrixNotPositiveDefiniteException exception)
            {
                throw new TotalLossOfPrecisionException(Resources.GetString("leastSquaresRoundOff"), exception);
            }
            catch (MatrixSingularException exception)
            {
                throw new TotalLossOfPrecisionException(Resources.GetString("leastSquaresRoundOff"), exception);
            }

            return GetFunction(solution);
        }

        /// <summary>
        /// Performs a weighted linear least squares fit of the specified data using the current basis.
        /// </summary>
        /// <param name="xValues">The array of x values.</param>
        /// <param name="yValues">The array of y values.</param>
        /// <param name="weights">The optional array of weights.</param>
        /// <returns>The regression function.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="xValues"/> is <see lang="null" /> (<see langword="Nothing" /> in Visual Basic).</exception>
        /// <exception cref="ArgumentNullException"><paramref name="yValues"/> is <see lang="null" /> (<see langword="Nothing" /> in Visual Basic).</exception>
        /// <exception cref="DimensionMismatchException">The length of <paramref name="yValues"/> is not equal to the length of <paramref name="xValues"/>.</exception>
        /// <exception cref="InsufficientDataException">The length of <paramref name="xValues"/> is less than the number of basis functions.</exception>
        public virtual LinearCombination LeastSquaresFit(double[] xValues, double[] yValues, double[] weights)
        {
            CF.O(xValues, "xValues");
            CF.O(yValues, "yValues");

            int numberOfPoints = xValues.Length;

            if (yValues.Length != numberOfPoints)
                throw DF.BB("yValues", "xValues");

            // Weights are optional; null means every point has weight 1.
            if (weights != null && weights.Length != numberOfPoints)
                throw DF.BB("weights", "xValues");

            // At least one point per basis function is needed, or the normal matrix cannot be full
            // rank.
            if (numberOfPoints < functionCount)
                throw new InsufficientDataException(functionCount, numberOfPoints);

            SymmetricMatrix<double> a = Matrix.CreateSymmetric<double>(Length);
            DenseVector<double> b = Vector.Create<double>(Length);
            DenseVector<double> c = Vector.Create<double>(Length);

            if (weights == null)
            {
                for (int i = 0; i < numberOfPoints; i++)
                {
                    FillValues(xValues[i], c);
                    SymmetricMatrix<double> d = a.AddOuterProduct(c);
                    Vector<double> e = b.AddScaledInPlace(yValues[i], c);
                }
            }
            else
            {
                for (int i = 0; i < numberOfPoints; i++)
                {
                    double weight = weights[i];
                    FillValues(xValues[i], c);
                    // Weighted form: a += w*v*vT and b += w*y*v, which minimizes the sum of w*(y -
                    // f(x))^2. Zero weights drop a point, and negative weights can make a not
                    // positive definite.
                    SymmetricMatrix<double> d = a.AddOuterProduct(weight, c);
                    Vector<double> e = b.AddScaledInPlace(yValues[i] * weight, c);
                }
            }

            CholeskyDecomposition<double> decomposition = a.GetCholeskyDecomposition();

            Vector<double> solution;
            try
            {
                solution = decomposition.Solve(b, true);
            }
            catch (Extreme.Mathematics.LinearAlgebra.MatrixNotPositiveDefiniteException exception)
            {
                throw new TotalLossOfPrecisionException(Resources.GetString("leastSquaresRoundOff"), exception);
            }
            catch (MatrixSingularException exception)
            {
                throw new TotalLossOfPrecisionException(Resources.GetString("leastSquaresRoundOff"), exception);
            }

            return GetFunction(solution);
        }

        /// <summary>
        /// Performs an unweighted linear least squares fit of the specified data using the current basis.
        /// </summary>
        /// <param name="xValues">The array of x values.</param>
        /// <param name="yValues">The array of y values.</param>
        /// <returns>The regression function.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="xValues"/> is <see lang="null" /> (<see langword="Nothing" /> in Visual Basic).</exception>
        /// <exception cref="ArgumentNullException"><paramref name="yValues"/> is <see lang="null" /> (<see langword="Nothing" /> in Visual Basic).</exception>
        /// <exception cref="DimensionMismatchException">The length of <paramref name="yValues"/> is not equal to the length of <paramref name="xValues"/>.</exception>
        /// <exception cref="InsufficientDataException">The length of <paramref name="xValues"/> is less than the number of basis functions.</exception>
        public virtual LinearCombination LeastSquaresFit(Vector<double> xValues, Vector<double> yValues)
        {
            // The cast picks the Vector overload with null weights, so this resolves to the
            // unweighted path rather than calling itself.
            return LeastSquaresFit(
                xValues, yValues, (Vector<double>)null);
        }

        /// <summary>
        /// Performs a weighted linear least squares fit of the specified data using the current basis.
        /// </summary>
        /// <param name="xValues">The array of x values.</param>
        /// <param name="yValues">The array of y values.</param>
        /// <param name="weights">The optional array of weights.</param>
        /// <returns>The regression function.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="xValues"/> is <see lang="null" /> (<see langword="Nothing" /> in Visual Basic).</exception>
        /// <exception cref="ArgumentNullException"><paramref name="yValues"/> is <see lang="null" /> (<see langword="Nothing" /> in Visual Basic).</exception>
        /// <exception cref="DimensionMismatchException">The length of <paramref name="yValues"/> is not equal to the length of <paramref name="xValues"/>.</exception>
        /// <exception cref="InsufficientDataException">The length of <paramref name="xValues"/> is less than the number of basis functions.</exception>
        public virtual LinearCombination LeastSquaresFit(Vector<double> xValues, Vector<double> yValues, Vector<double> weights)
        {
            CF.O(xValues, "xValues");
            CF.O(yValues, "yValues");

            int numberOfPoints = xValues.Length;

            if (yValues.Length != numberOfPoints)
                throw DF.BB("yValues", "xValues");

            // The object casts compare references, so no equality operator that a vector type may
            // define gets called.
            if ((object)weights != null && weights.Length != numberOfPoints)
                throw DF.BB("weights", "xValues");

            if (numberOfPoints < functionCount)
                throw new InsufficientDataException(functionCount, numberOfPoints);

            SymmetricMatrix<double> a = Matrix.CreateSymmetric<double>(Length);
            DenseVector<double> b = Vector.Create<double>(Length);
            DenseVector<double> c = Vector.Create<double>(Length);

            if ((object)weights == null)
            {
                for (int i = 0; i < numberOfPoints; i++)
                {
                    FillValues(xValues[i], c);
                    SymmetricMatrix<double> d = a.AddOuterProduct(c);
                    Vector<double> e = b.AddScaledInPlace(yValues[i], c);
                }
            }
            else
            {
                for (int i = 0; i < numberOfPoints; i++)
                {
                    FillValues(xValues[i], c);
                    SymmetricMatrix<double> d = a.AddOuterProduct(weights[i], c);
                    Vector<double> e = b.AddScaledInPlace(yValues[i] * weights[i], c);
                }
            }

            CholeskyDecomposition<double> decomposition = a.GetCholeskyDecomposition();

            Vector<double> solution;
            try
            {
                solution = decomposition.Solve(b, true);
            }
            catch (MatrixNotPositiveDefiniteException exception)
            {
                throw new TotalLossOfPrecisionException(Resources.GetString("leastSquaresRoundOff"), exception);
            }
            catch (MatrixSingularException exception)
            {
                throw new TotalLossOfPrecisionException(Resources.GetString("leastSquaresRoundOff"), exception);
            }

            return GetFunction(solution);
        }

        /// <summary>
        /// Returns the specified function in the basis.
        /// </summary>
        /// <param name="index">The index of the basis function to retrieve.</param>
        /// <returns>The basis function specified by the <paramref name="index"/> parameter.</returns>
        /// <exception cref="NotSupportedException">The derived class doesn't support access to individual basis functions.</exception>
        public virtual Func<double, double> this[int index]
        {
            get { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Returns a linear combination of the basis functions defined by the specified coefficients.
        /// </summary>
        /// <param name="coefficients">The coefficients of the functions in the basis.</param>
        /// <returns>The linear combination.</returns>
        public virtual LinearCombination GetFunction(double[] coefficients)
        {
            return new LinearCombination(this, coefficients);
        }

        /// <summary>
        /// Returns a linear combination of the basis functions defined by the specified coefficients.
        /// </summary>
        /// <param name="coefficients">The coefficients of the functions in the basis.</param>
        /// <returns>The linear combination.</returns>
        public virtual LinearCombination GetFunction(Vector<double> coefficients)
        {
            return new LinearCombination(this, coefficients);
        }
    }
}
