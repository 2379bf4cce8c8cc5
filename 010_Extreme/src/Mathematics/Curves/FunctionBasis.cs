using System;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Statistics;

namespace Extreme.Mathematics.Curves
{
    /// <summary>
    /// Represents a function space that is spanned by a set
    /// of functions called the <i>basis functions</i>.
    /// </summary>
    public abstract class FunctionBasis
    {
        /// <summary>
        /// Fills a vector with the values of the basis functions
        /// at a given point.
        /// </summary>
        /// <param name="x">The point for which to evaluate the
        /// basis functions.</param>
        /// <param name="values">The vector that is filled with the
        /// values of the basis functions.</param>
        /// <exception cref="DimensionMismatchException">
        /// Thrown if <paramref name="values"/> is not of a suitable
        /// length.
        /// </exception>
        public abstract void FillValues(double x, DenseVector<double> values);

        /// <summary>
        /// Initializes a FunctionBasis instance.
        /// </summary>
        /// <param name="length">The number of basis functions.</param>
        protected FunctionBasis(int length)
        {
            License.VerifyLicense();

            this.length = length;
        }

        /// <summary>
        /// Returns a vector with the values of the basis functions
        /// at a given point.
        /// </summary>
        /// <param name="x">The point for which to evaluate the
        /// basis functions.</param>
        public DenseVector<double> ValuesAt(double x)
        {
           // The vector is sized to Length, so FillValues in a derived basis sees exactly one slot
           // per basis function.
           DenseVector<double> values = Vector.Create<double>(this.Length);
           this.FillValues(x, values);

           return values;
        }

        /// <summary>
        /// Returns a vector of the first derivatives of the basis
        /// functions at a given point.
        /// </summary>
        /// <param name="x">The point for which to calculate the
        /// first derivatives of the basis functions.</param>
        public DenseVector<double> DerivativesAt(double x)
        {
           // FillDerivatives throws NotSupportedException unless a derived basis overrides it, so
           // this call fails for bases without derivatives.
           DenseVector<double> derivatives = Vector.Create<double>(this.Length);
           this.FillDerivatives(x, derivatives);

           return derivatives;
        }


        /// <summary>
        /// Fills a matrix with values of the basis functions
        /// at a given collection of points.
        /// </summary>
        /// <param name="xValues">The points for which to evaluate the
        /// basis functions.</param>
        /// <param name="values">The matrix that is filled with the
        /// values of the basis functions.</param>
        /// <exception cref="DimensionMismatchException">
        /// Thrown if <paramref name="values"/> is not of a suitable
        /// size.
        /// </exception>
        public void FillValues(Vector<double> xValues, DenseMatrix<double> values)
        {
            CodeContract.RequiresArgumentNotNull(xValues, "xValues");
            CodeContract.RequiresArgumentNotNull(values, "values");

            // Extra columns are allowed, but the matrix needs at least one column per basis
            // function; each row is passed to FillValues, which checks its own length.
            if (values.ColumnCount < this.Length)
            {
                throw new DimensionMismatchException(DimensionType.Column, "values",
                    Strings.DimensionMismatchNotEnoughColumns);
            }
            // Extra rows are allowed here; the loop below stops after the last point and leaves
            // them unchanged.
            if (values.RowCount < xValues.Length)
            {
                throw new DimensionMismatchException(DimensionType.Row, "values",
                    Strings.DimensionMismatchNotEnoughRows);
            }
            
            // Row i is filled from point i, so rows and points must stay in the same order.
            int i = 0;
            foreach (DenseVector<double> row in values.Rows)
            {
                if (i == xValues.Length)
                    break;
                this.FillValues(xValues[i++], row);
            }
        }

        /// <summary>
        /// Fills a vector with the first derivatives of the basis
        /// functions at a given point.
        /// </summary>
        /// <param name="x">The point for which to calculate the
        /// first derivatives of the basis functions.</param>
        /// <param name="derivatives">The vector that is filled with the
        /// values of the basis functions' first derivatives.</param>
        /// <exception cref="DimensionMismatchException">
        /// Thrown if <paramref name="derivatives"/> is not of a suitable
        /// length.
        /// </exception>
        public virtual void FillDerivatives(double x, DenseVector<double> derivatives)
        {
            throw new NotSupportedException();
        }


        /// <summary>
        /// Fills a matrix with the first derivatives of the basis
        /// functions at a given collection of points.
        /// </summary>
        /// <param name="xValues">The points for which to calculate the
        /// first derivatives of the basis functions.</param>
        /// <param name="derivatives">The matrix that is filled with the
        /// values of the basis functions' first derivatives.</param>
        /// <exception cref="DimensionMismatchException">
        /// Thrown if <paramref name="derivatives"/> is not of a suitable
        /// size.
        /// </exception>
        public void FillDerivatives(Vector<double> xValues, DenseMatrix<double> derivatives)
        {
            CodeContract.RequiresArgumentNotNull(xValues, "xValues");
            CodeContract.RequiresArgumentNotNull(derivatives, "derivatives");

            // Same shape rules as the values overload: at least Length columns and at least one
            // row per point.
            if (derivatives.ColumnCount < this.Length)
            {
                throw new DimensionMismatchException(DimensionType.Column, "derivatives",
                    Strings.DimensionMismatchNotEnoughColumns);
            }
            if (derivatives.RowCount < xValues.Length)
            {
                throw new DimensionMismatchException(DimensionType.Row, "derivatives",
                    Strings.DimensionMismatchNotEnoughRows);
            }

            // Row i takes the derivatives at point i; rows past the last point are left unchanged.
            int i = 0;
            foreach (DenseVector<double> row in derivatives.Rows)
            {
                if (i == xValues.Length)
                    break;
                this.FillDerivatives(xValues[i++], row);
            }
        }
        
        /// <summary>
        /// Returns the number of basis functions.
        /// </summary>
        public int Length
        {
            get { return this.length; }
        }


        /// <summary>
        /// Calculates a linear combination of the basis functions
        /// that approximates a data table using a least-squares fit.
        /// </summary>
        /// <param name="xValues">The list of x-values.</param>
        /// <param name="yValues">The list of y-values.</param>
        /// <param name="numberOfDataPoints">The number of data
        /// points to fit.</param>
        public virtual LinearCombination LeastSquaresFit(double[] xValues,
            double[] yValues, int numberOfDataPoints)
        {
            CodeContract.RequiresArgumentNotNull(xValues, "xValues");
            CodeContract.RequiresArgumentNotNull(yValues, "yValues");

            // At least one data point per basis function is needed. For example, 3 basis functions
            // and 2 points give a normal matrix of rank at most 2, which cannot be positive
            // definite.
            if (numberOfDataPoints < this.Length)
            {
                throw new ArgumentOutOfRangeException("numberOfDataPoints");
            }
            // Only the first numberOfDataPoints entries of each array are used, so the arrays may
            // be longer but not shorter.
            if (xValues.Length < numberOfDataPoints)
            {
                throw new ArgumentOutOfRangeException("numberOfDataPoints");
            }
            if (yValues.Length < numberOfDataPoints)
            {
                throw new ArgumentOutOfRangeException("numberOfDataPoints");
            }

            // The normal equations (A^T A) c = A^T y are built one point at a time, so the full
            // design matrix A is never stored. Only Length-by-Length storage is needed, however
            // many points there are.
            SymmetricMatrix<double> normalMatrix
                = Matrix.CreateSymmetric<double>(this.Length);
            DenseVector<double> rhs = Vector.Create<double>(this.Length);
            // One buffer is reused for every point. FillValues overwrites it in full, so nothing
            // carries over from the previous point.
            DenseVector<double> basisValues = Vector.Create<double>(this.Length);

            for (int i = 0; i < numberOfDataPoints; i++)
            {
                double x = xValues[i];
                double y = yValues[i];

                this.FillValues(x, basisValues);
                // Adding the outer product b b^T per point sums to A^T A. For example, basis
                // values (1, 2) add [[1, 2], [2, 4]].
                normalMatrix.AddOuterProduct(basisValues);
                // Adding y times b per point sums to the right-hand side A^T y.
                rhs.AddScaledInPlace(y, basisValues);
            }

            CholeskyDecomposition<double> normalDecomposition;
            Vector<double> coefficients;
            
            // Cholesky fits because A^T A is symmetric and, when the basis values at the points
            // are linearly independent, positive definite.
            normalDecomposition = normalMatrix.GetCholeskyDecomposition();
            try
            {
                coefficients = normalDecomposition.Solve(rhs, true);
            }
            catch (MatrixNotPositiveDefiniteException ex)
            {
                // Since the normal matrix theoretically is positive definite,
                // it must be a loss of precision.

                throw new TotalLossOfPrecisionException(
                    Strings.LeastSquaresRoundOff, ex);
            }
            catch (MatrixSingularException ex)
            {
                // A singular normal matrix means the columns of A are dependent, for instance when
                // points repeat or the basis is degenerate. Both failure kinds are reported as the
                // same round-off exception.
                throw new TotalLossOfPrecisionException(
                    Strings.LeastSquaresRoundOff, ex);
            }

            return this.GetFunction(coefficients);
        }

        /// <summary>
        /// Calculates a linear combination of the basis functions
        /// that approximates a data table using a least-squares fit.
        /// </summary>
        /// <param name="xValues">The list of x-values.</param>
        /// <param name="yValues">The list of y-values.</param>
        /// <param name="weights">The list of weights.</param>
        /// <exception cref="InvalidOperationException">
        /// The normal matrix derived from the basis functions is not
        /// positive definite.
        /// </exception>
        public virtual LinearCombination LeastSquaresFit(double[] xValues,
            double[] yValues, double[] weights)
        {
            CodeContract.RequiresArgumentNotNull(xValues, "xValues");
            CodeContract.RequiresArgumentNotNull(yValues, "yValues");
            // The point count is taken from xValues, and the other arrays must match it exactly,
            // unlike the count overload, which allows longer arrays.
            int numberOfDataPoints = xValues.Length;
            if (yValues.Length != numberOfDataPoints)
            {
                throw DimensionMismatchException.MustBeEqualArgument("yValues", "xValues");
            }
            // A null weights array means every point has weight 1, which is the unweighted branch
            // below.
            if (weights != null && weights.Length != numberOfDataPoints)
            {
                throw DimensionMismatchException.MustBeEqualArgument("weights", "xValues");
            }
            // Fewer points than basis functions cannot give a unique fit. This overload reports it
            // as InsufficientDataException, not ArgumentOutOfRangeException.
            if (numberOfDataPoints < this.Length)
            {
                throw new InsufficientDataException(this.Length, numberOfDataPoints);
            }

            SymmetricMatrix<double> normalMatrix
                = Matrix.CreateSymmetric<double>(this.Length);
            DenseVector<double> rhs = Vector.Create<double>(this.Length);
            DenseVector<double> basisValues = Vector.Create<double>(this.Length);

            if (weights == null)
            {
                for (int i = 0; i < numberOfDataPoints; i++)
                {
                    double x = xValues[i];
                    double y = yValues[i];

                    this.FillValues(x, basisValues);
                    normalMatrix.AddOuterProduct(basisValues);
                    rhs.AddScaledInPlace(y, basisValues);
                }
            }
            else
            {
                for (int i = 0; i < numberOfDataPoints; i++)
                {
                    double weight = weights[i];
                    double x = xValues[i];
                    double y = yValues[i];

                    this.FillValues(x, basisValues);
                    // Weighting each point by w gives A^T W A and A^T W y, the weighted
                    // least-squares normal equations. A point with w = 2 counts the same as that
                    // point listed twice.
                    normalMatrix.AddOuterProduct(weight, basisValues);
                    // The right-hand side must use the same weight as the matrix term, or the
                    // solution would not minimize the weighted residual.
                    rhs.AddScaledInPlace(y * weight, basisValues);
                }
            }

            CholeskyDecomposition<double> normalDecomposition;
            Vector<double> coefficients;
            
            normalDecomposition = normalMatrix.GetCholeskyDecomposition();
            try
            {
                coefficients = normalDecomposition.Solve(rhs, true);
            }
            catch (MatrixNotPositiveDefiniteException ex)
            {
                // Since the normal matrix theoretically is positive definite,
                // it must be a loss of precision.

                throw new TotalLossOfPrecisionException(
                    Strings.LeastSquaresRoundOff, ex);
            }
            catch (MatrixSingularException ex)
            {
                throw new TotalLossOfPrecisionException(
                    Strings.LeastSquaresRoundOff, ex);
            }

            return this.GetFunction(coefficients);
        }

        /// <summary>
        /// Calculates a linear combination of the basis functions
        /// that approximates a data table using a least-squares fit.
        /// </summary>
        /// <param name="xValues">The list of x-values.</param>
        /// <param name="yValues">The list of y-values.</param>
        /// <exception cref="InvalidOperationException">
        /// The normal matrix derived from the basis functions is not
        /// positive definite.
        /// </exception>
        /// <exception cref="InsufficientDataException">
        /// More data items are required in order to determine the
        /// coefficients of the linear combination.
        /// </exception>
        /// <exception cref="TotalLossOfPrecisionException">
        /// Round-off errors prevent a robust determination of the
        /// coefficients.
        /// </exception>
        public virtual LinearCombination LeastSquaresFit(Vector<double> xValues,
            Vector<double> yValues)
        {
            // Passing null weights gives the unweighted fit, with every point counted once.
            return this.LeastSquaresFit(xValues, yValues, null);
        }

        /// <summary>
        /// Calculates a linear combination of the basis functions
        /// that approximates a data table using a least-squares fit.
        /// </summary>
        /// <param name="xValues">The list of x-values.</param>
        /// <param name="yValues">The list of y-values.</param>
        /// <param name="weights">The list of weights.</param>
        /// <exception cref="InvalidOperationException">
        /// The normal matrix derived from the basis functions is not
        /// positive definite.
        /// </exception>
        /// <exception cref="InsufficientDataException">
        /// More data items are required in order to determine the
        /// coefficients of the linear combination.
        /// </exception>
        /// <exception cref="TotalLossOfPrecisionException">
        /// Round-off errors prevent a robust determination of the
        /// coefficients.
        /// </exception>
        public virtual LinearCombination LeastSquaresFit(
            Vector<double> xValues, Vector<double> yValues, Vector<double> weights)
        {
            CodeContract.RequiresArgumentNotNull(xValues, "xValues");
            CodeContract.RequiresArgumentNotNull(yValues, "yValues");
            int numberOfDataPoints = xValues.Length;
            if (yValues.Length != numberOfDataPoints)
            {
                throw DimensionMismatchException.MustBeEqualArgument("yValues", "xValues");
            }
            // Weights are optional, so the length check runs only when weights are given.
            if (weights != null)
            {
                if (weights.Length != numberOfDataPoints)
                {
                    throw DimensionMismatchException.MustBeEqualArgument("weights", "xValues");
                }
            }
            if (numberOfDataPoints < this.Length)
            {
                throw new InsufficientDataException(this.Length, numberOfDataPoints);
            }

            SymmetricMatrix<double> normalMatrix
                = Matrix.CreateSymmetric<double>(this.Length);
            DenseVector<double> rhs = Vector.Create<double>(this.Length);
            DenseVector<double> basisValues = Vector.Create<double>(this.Length);

            if (weights == null)
            {
                for (int i = 0; i < numberOfDataPoints; i++)
                {
                    double x = xValues[i];
                    double y = yValues[i];

                    this.FillValues(x, basisValues);
                    normalMatrix.AddOuterProduct(basisValues);
                    rhs.AddScaledInPlace(y, basisValues);
                }
            }
            else
            {
                for (int i = 0; i < numberOfDataPoints; i++)
                {
                    double x = xValues[i];
                    double y = yValues[i];

                    this.FillValues(x, basisValues);
                    // The weights are read by index alongside x and y, so all three vectors must
                    // share the same point order.
                    normalMatrix.AddOuterProduct(weights[i], basisValues);
                    rhs.AddScaledInPlace(y * weights[i], basisValues);
                }
            }

            CholeskyDecomposition<double> normalDecomposition;
            Vector<double> coefficients;
            
            normalDecomposition = normalMatrix.GetCholeskyDecomposition();
            try
            {
                coefficients = normalDecomposition.Solve(rhs, true);
            }
            catch (MatrixNotPositiveDefiniteException ex)
            {
                // Since the normal matrix theoretically is positive definite,
                // it must be a loss of precision.

                throw new TotalLossOfPrecisionException(
                    Strings.LeastSquaresRoundOff, ex);
            }
            catch (MatrixSingularException ex)
            {
                throw new TotalLossOfPrecisionException(
                    Strings.LeastSquaresRoundOff, ex);
            }

            return this.GetFunction(coefficients);
        }


        /// <summary>
        /// Returns the basis function with the given index.
        /// </summary>
        /// <param name="index">The index in the basis.</param>
        public virtual Func<double, double> this[int index]
        {
            get { throw new NotSupportedException(); }
        }

        
        /// <summary>
        /// Returns a linear combination of the basis functions
        /// corresponding to the given array of values.
        /// </summary>
        /// <param name="coefficients">The list of parameters of the
        /// basis functions.</param>
        public virtual LinearCombination GetFunction(double[] coefficients)
        {
            return new LinearCombination(this, coefficients);
        }

        /// <summary>
        /// Returns a linear combination of the basis functions
        /// corresponding to the given vector of values.
        /// </summary>
        /// <param name="coefficients">The list of parameters of the
        /// basis functions.</param>
        public virtual LinearCombination GetFunction(Vector<double> coefficients)
        {
            return new LinearCombination(this, coefficients.ToArray());
        }


        // --- Data members ---

        private int length;
    }
}
