#region Using directives

using System;
using System.Diagnostics.Contracts;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Statistics;
using Extreme.Statistics.Multivariate;

#endregion

namespace Extreme
{
    /// <summary>
    /// Provides a linear normalization of a data matrix.
    /// </summary>
    internal class LinearFeatureTransform : FeatureTransform
    {
        private Vector<double> center;
        private Vector<double> scale;

        /// <summary>
        /// Initializes a new instance of the <see cref="LinearFeatureTransform"/> class.
        /// </summary>
        /// <param name="sourceData">The data matrix used by the transform.</param>
        /// <param name="doCenter">The value indicating whether to perform centering.</param>
        /// <param name="scalingMethod">The scaling method.</param>
        /// <param name="weights">A vector of weights (optional).</param>
        public LinearFeatureTransform(Matrix<double> sourceData, bool doCenter, 
            ScalingMethod scalingMethod, Vector<double> weights)
        {
			// A constant weight vector gives every row the same weight, so the unweighted
			// statistics are used and the weights are ignored.
			var weightsAreConstant = weights == null || weights is ConstantVector<double>;

            // center
            if (doCenter)
            {
				if (weightsAreConstant)
                {
                    center = sourceData.ReduceColumns(Stats.Mean<double>);
                }
                else
                {
					// Each column's weighted mean uses the same weights vector, so it must have
					// one entry per row of sourceData.
					center = sourceData.ReduceColumns(b => Stats.WeightedMean(b, weights));
                }
            }
            else
            {
                // A zero center lets Transform always subtract, with no branch for the uncentered
                // case.
                center = Vector.CreateConstant(sourceData.ColumnCount, 0d);
            }
            // The factors are shared through CenteringFactors and the transform methods, so they
            // are frozen to keep callers from changing them.
            center.ProtectInPlace(ArrayMutability.Immutable);

            Func<Vector<double>, double> f = null;
            switch (scalingMethod)
            {
                case ScalingMethod.UnitVariance:
					if (weightsAreConstant)
                    {
                        f = b => Stats.StandardDeviation(b);
                    }
                    else
                    {
						f = b => Stats.WeightedStandardDeviation(b, weights);
                    }
                    break;
                case ScalingMethod.VectorNorm:
                    // Without centering the scale is the plain Euclidean norm of each raw column.
                    if (!doCenter)
                    {
						if (weightsAreConstant)
						{
							f = b => b.Norm();
						}
						else
						{
							f = b => b.WeightedNorm(weights);
						}
                    }
                    else
                    {
						if (weightsAreConstant)
						{
							// With n rows, sqrt(n-1) times the sample standard deviation equals
							// the norm of the centered column; for values 1, 2, 3 it is sqrt(2)*1
							// = sqrt(2).
							f = b => Math.Sqrt(b.Length - 1) * Stats.StandardDeviation(b);
						}
						else
						{
							// The weighted norm here is taken of the column centered on its
							// weighted mean, the same center used above.
							f = b => (b - Stats.WeightedMean(b, weights)).WeightedNorm(weights);
						}
                    }
                    break;
                case ScalingMethod.Pareto:
                    // Pareto divides by the square root of the standard deviation; weights are not
                    // used in this case.
                    f = b => Math.Sqrt(Stats.StandardDeviation(b));
                    break;
                case ScalingMethod.Range:
                    // A constant column has range 0, which makes every transformed value in that
                    // column a division by zero.
                    f = b => b.Max() - b.Min();
                    break;
                case ScalingMethod.Level:
                    if (doCenter)
                    {
                        // With centering, the level is the mean already computed, so the same
                        // immutable vector serves as both center and scale.
                        scale = center;
                    }
                    else
                    {
                        // A column with mean 0 gives a zero scale factor.
                        f = b => Stats.Mean<double>(b);
                    }
                    break;
				default:
					// Any other scaling method leaves the data unscaled by dividing by 1.
					scale = Vector.CreateConstant(sourceData.ColumnCount, 1d);
					break;
            }
            // f stays null only where scale was already assigned directly, in the Level and
            // default cases.
            if (f != null)
            {
                scale = sourceData.ReduceColumns(f);
            }
            scale.ProtectInPlace(ArrayMutability.Immutable);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LinearFeatureTransform"/> class
        /// that centers the data and scales it to unit variance.
        /// </summary>
        /// <param name="sourceData">The data matrix used by the transform.</param>
        public LinearFeatureTransform(Matrix<double> sourceData)
            : this(sourceData, true, ScalingMethod.UnitVariance, null)
        { 
        }

        /// <summary>
        /// Gets the vector of centering factors.
        /// </summary>
        public Vector<double> CenteringFactors
        {
            [Pure]
            get
            {
                return center;
            }
        }

        /// <summary>
        /// Gets the vector of scaling factors.
        /// </summary>
        public Vector<double> ScalingFactors
        {
            [Pure]
            get
            {
                return scale;
            }
        }

        /// <summary>
        /// Performs the transform on a matrix.
        /// </summary>
        /// <param name="X">The matrix to transform.</param>
        /// <param name="XT">The transformed matrix.
        /// If null, a new matrix is created. It may be the same matrix as <paramref name="X"/>, 
        /// allowing an in-place transformation.</param>
        /// <returns>The transformed matrix.</returns>
        public override Matrix<double> Transform(Matrix<double> X, Matrix<double> XT)
        {
            var j = 0;
            // Reference equality selects the in-place path; a distinct XT that merely holds equal
            // values is written column by column.
            if (X == XT)
            {
                foreach (var v in X.Columns)
                {
                    var vt = v.SubtractInPlace(center[j]).DivideInPlace(scale[j]);
                    j++;
                }
            }
            else
            {
                if (XT == null)
                {
                    // The new matrix has X's shape; a supplied XT must have at least X's column
                    // count.
                    XT = Matrix.Create<double>(X.RowCount, X.ColumnCount);
                }
                foreach (var v in X.Columns)
                {
                    // Column j of the result is (x - center[j]) / scale[j]; with center 5 and
                    // scale 2, the value 9 becomes 2.
                    var vt = Vector.SubtractInto(v, center[j], XT.GetColumn(j)).DivideInPlace(
                        scale[j]);
                    j++;
                }
            }
            return XT;
        }

        /// <summary>
        /// Performs the transform on a vector.
        /// </summary>
        /// <param name="x">The vector to transform.</param>
        /// <param name="xT">The transformed vector.
        /// If null, a new vector is created. It may be the same vector as <paramref name="x"/>,
        /// allowing an in-place transformation.</param>
        /// <returns>The transformed vector.</returns>
        public override Vector<double> Transform(Vector<double> x, Vector<double> xT)
        {
            if (x == xT)
            {
                return x.SubtractInPlace(center).ElementwiseDivideInPlace(scale);
            }
            // A null xT makes SubtractInto allocate the result, as the documented contract on the
            // base method describes.
            return Vector.SubtractInto(x, center, xT).ElementwiseDivideInPlace(scale);
        }
        /// <summary>
        /// Performs the inverse transform on a matrix.
        /// </summary>
        /// <param name="X">The matrix to transform.</param>
        /// <param name="XT">The transformed matrix.
        /// If null, a new matrix is created. It may be the same matrix as <paramref name="X"/>, 
        /// allowing an in-place transformation.</param>
        /// <returns>The transformed matrix.</returns>
        public override Matrix<double> InverseTransform(Matrix<double> X, Matrix<double> XT)
        {
            var j = 0;
            if (X == XT)
            {
                foreach (var v in X.Columns)
                {
                    // The inverse reverses the order of the forward steps: multiply by the scale
                    // first, then add the center, so 2 becomes 2*2+5 = 9.
                    var vt = v.MultiplyInPlace(scale[j]).AddInPlace(center[j]);
                    j++;
                }
            }
            else
            {
                if (XT == null)
                {
                    XT = Matrix.Create<double>(X.RowCount, X.ColumnCount);
                }
                foreach (var v in X.Columns)
                {
                    var vt = Vector.MultiplyInto(v, scale[j], XT.GetColumn(j)).AddInPlace(center[j]);
                    j++;
                }
            }
            return XT;
        }

        /// <summary>
        /// Performs the inverse transform on a vector.
        /// </summary>
        /// <param name="x">The vector to transform.</param>
        /// <param name="xT">The transformed vector.
        /// If null, a new vector is created. It may be the same vector as <paramref name="x"/>,
        /// allowing an in-place transformation.</param>
        /// <returns>The transformed vector.</returns>
        public override Vector<double> InverseTransform(Vector<double> x, Vector<double> xT)
        {
            if (x == xT)
            {
                // Element j of x is paired with factor j, so x must be as long as the column count
                // of the source data.
                return x.ElementwiseMultiplyInPlace(scale).AddInPlace(center);
            }
            return Vector.ElementwiseMultiplyInto(x, scale, xT).AddInPlace(center);
        }
    }
}
