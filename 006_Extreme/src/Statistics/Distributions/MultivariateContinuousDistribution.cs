using System;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Statistics.Distributions;
using Extreme.Mathematics.Numerics;

namespace Extreme.Statistics.Distributions {
    using Random = System.Random;
    /// <summary>
    /// Represents a multivariate continuous probability distribution.
    /// </summary>
    [Serializable]
	public abstract class MultivariateContinuousDistribution 
	{
        #region Private fields

        // The order of the distribution.
        private int order;

        #endregion
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MultivariateContinuousDistribution"/> class.
        /// </summary>
        /// <param name="order">The order.</param>
        protected MultivariateContinuousDistribution(int order)
		{
            // Sample vector lengths and sample matrix column counts are checked against this
            // value.
            this.order = order;
		}

        #endregion
        #region Public properties

        /// <summary>
        /// Gets the order (the dimension of the space of the distribution).
        /// </summary>
        public int Order
        {
            get { return order; }
        }

        #endregion

        #region Sampling

        /// <summary>
        /// Create a sample vector from the multivariate distribution.
        /// </summary>
        /// <param name="random">The random number generator.</param>
        /// <returns></returns>
        public DenseVector<double> Sample(Random random)
        {
            Require.ReferenceArgumentNotNull(random, "random");
            // A fresh vector of length Order is filled in place by the subclass.
            DenseVector<double> result = Vector.Create<double>(order);
            FillSample(random, result);
            return result;
        }

        /// <summary>
        /// Create a sample vector from the multivariate distribution.
        /// </summary>
        /// <param name="random">The random number generator.</param>
        /// <param name="sample">The vector into which the sample is to be placed.</param>
        public void FillSample(Random random, Vector<double> sample)
        {
            Require.ReferenceArgumentNotNull(random, "random");
            Require.ReferenceArgumentNotNull(sample, "sample");

            // FillSampleCore assumes the sample length equals Order; the check here means
            // subclasses do not repeat it.
            if (sample.Length != order)
            {
                throw new DimensionMismatchException(
                    DimensionType.Length,
                    "sample",
                    DimensionType.Unknown,
                    "Order"
                );
            }

            FillSampleCore(random, sample);
        }

        /// <summary>
        /// Create a sample vector from the multivariate distribution.
        /// </summary>
        /// <param name="random">The random number generator.</param>
        /// <param name="sample">The vector into which the sample is to be placed.</param>
        public void FillSample(Random random, double[] sample)
        {
            Require.ReferenceArgumentNotNull(sample, "sample");
            Require.ReferenceArgumentNotNull(random, "random");
            // The array is wrapped as a mutable vector, so the sample is written directly into the
            // caller's array.
            FillSample(random, ArrayMath.AsVector(sample, ArrayMutability.MutableStructure));
        }

        /// <summary>
        /// Implements the logic for filling a sample.
        /// </summary>
        /// <param name="random">The random.</param>
        /// <param name="sample">The sample.</param>
        protected abstract void FillSampleCore(Random random, Vector<double> sample);

        /// <summary>
        /// Create a sampling matrix side-by-side from the multivariate distribution.
        /// </summary>
        /// <param name="random">The random number generator.</param>
        /// <param name="count">The number of samples to draw.</param>
        public virtual DenseMatrix<double> Sample(Random random, int count)
        {
            Require.ReferenceArgumentNotNull(random, "random");
            // A count of zero is allowed and yields a matrix with no rows.
            Require.ArgumentNotNegative(count, 0, "count");

            // Each row holds one sample, with Order columns.
            DenseMatrix<double> result = Matrix.Create<double>(count, order);
            FillSamples(random, result);
            return result;
        }

        /// <summary>
        /// Create a sampling matrix side-by-side from the multivariate distribution.
        /// </summary>
        /// <param name="random">The random number generator.</param>
        /// <param name="samples">The matrix into which the samples are to be placed.</param>
        public virtual void FillSamples(Random random, Matrix<double> samples)
        {
            Require.ReferenceArgumentNotNull(random, "random");
            Require.ReferenceArgumentNotNull(samples, "samples");

            if(samples.ColumnCount != order)
            {
                throw new DimensionMismatchException(
                    DimensionType.Row,
                    "samples",
                    DimensionType.Unknown,
                    "Order"
                );
            }

            // Each row is filled in place, so the length check in FillSample is not repeated per
            // row.
            foreach(Vector<double> row in samples.Rows)
            {
                FillSampleCore(random, row);
            }
        }

        #endregion
        #region Probability functions

        /// <summary>
        /// Calculates the probability density at vector <paramref name="x"/>.
        /// </summary>
        /// <param name="x">The x-vector.</param>
        public double ProbabilityDensityFunction(Vector<double> x)
        {
            // Evaluated through the log density; it can underflow to 0 far from the mean even when
            // the log density is finite.
            return Math.Exp(LogProbabilityDensityFunction(x));
        }

        /// <summary>
        /// Calculates the log probability density at vector <paramref name="x"/>.
        /// </summary>
        /// <param name="x">The x-vector.</param>
        /// <returns>The log probability density at vector x.</returns>
        /// <remarks>Evaluating the log probability density is typically more precise than by taking the logarithm of the result of the <see cref="ProbabilityDensityFunction"/> method.</remarks>
        public abstract double LogProbabilityDensityFunction(Vector<double> x);

        #endregion

        /// <summary>
        /// Gets the expectation (mean) of this multivariate distribution.
        /// </summary>
        /// <returns></returns>
        public abstract Vector<double> GetMeans();

        /// <summary>
        /// Gets the variance-covariance matrix of this multivariate distribution.
        /// </summary>
        /// <returns></returns>
        public abstract Matrix<double> GetVarianceCovarianceMatrix();
	}
}
