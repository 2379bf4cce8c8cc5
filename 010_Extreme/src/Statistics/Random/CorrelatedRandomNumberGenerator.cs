using System;
using System.Linq;

using Extreme.Mathematics;
using Extreme.Statistics.Distributions;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Statistics.Random
{
    /// <summary>
    /// Provides methods for generating correlated random numbers.
    /// </summary>
    public static class CorrelatedRandomNumberGenerator
    {
        #region Public members

        /// <summary>
        /// Returns one variable per distribution, each with numberOfSamples values whose rank order
        /// follows the target correlation matrix while keeping each distribution's own marginal
        /// values.
        /// </summary>
        public static NumericalVariable[] Generate(int numberOfSamples, Distribution[] distributions, SymmetricMatrix correlations, ExtendedRandom random)
        {
            if (ReferenceEquals(random, null))
                throw new ArgumentNullException("random");
            if (ReferenceEquals(correlations, null))
                throw new ArgumentNullException("correlations");
            if (ReferenceEquals(distributions, null))
                throw new ArgumentNullException("distributions");

            // At least two samples are needed so that the symmetric quantiles and the population
            // standard deviation are defined and nonzero.
            if (numberOfSamples < 2)
                throw new ArgumentOutOfRangeException("numberOfSamples");
            if (correlations.RowCount != distributions.Length)
                throw new DimensionMismatchException(DimensionType.Unknown, "correlations", DimensionType.Length, "distributions");

            // Make sure that the correlation matrix supplied has only unitary diagonal entries.
            Vector diagonal = correlations.GetDiagonal();
            // Both the largest and smallest diagonal entries must be within about 1000 machine
            // epsilons of one.
            if ((System.Math.Abs(diagonal.Max() - 1.0) + System.Math.Abs(diagonal.Min() - 1.0)) > 2.220446049250313e-13)
                throw new ArgumentException("The supplied matrix is not a correlation matrix: its diagonal elements are not all equal to one.");

            int v = distributions.Length;
            int t = numberOfSamples;

            // Compute Cholesky decomposition of target correlation matrix.
            TriangularMatrix Ct;
            try
            {
                CholeskyDecomposition cd = correlations.GetCholeskyDecomposition();
                // The transposed lower factor gives an upper triangular Ct with Ct'Ct equal to the
                // target matrix.
                Ct = (TriangularMatrix)(cd.LowerTriangularFactor.Transpose());
            }
            catch (MatrixNotPositiveDefiniteException ex)
            {
                // A failed decomposition is reported as a bad argument so callers see a
                // correlation-matrix error rather than a linear algebra one.
                throw new ArgumentException("The supplied matrix is not a correlation matrix: it is not positive definite.", ex);
            }

            // Set up normal sample and sample covariance matrices, 
            // and create a sample of t realizations of a N(0, I_v ) random vector W.
            DenseMatrix W = Matrix.Create(t, v);

            // Use symmetric deterministic quantiles of the standard normal distribution.
            DenseVector W1 = (DenseVector)W.GetColumn(0);
            // Quantiles at i/(t+1) are placed in mirrored pairs so the column has zero mean; for
            // odd t the middle entry stays zero, e.g. t=5 gives q1,q2,0,-q2,-q1.
            int nhalf = t / 2;
            double tdenom = 1.0 / (t + 1);
            for (int i = 1; i <= nhalf; ++i)
            {
                double qi = Extreme.Statistics.Distributions.NormalDistribution.Standard.InverseDistributionFunction(i * tdenom);
                W1[i - 1] = qi;
                W1[W1.Length - i] = -qi;
            }

            // Scaling to unit population standard deviation makes every column have variance
            // exactly one before shuffling.
            Vector ONEW1 = W1.MultiplyInPlace(1.0 / Stats.PopulationStandardDeviation(W1));

            // Fill other columns of normal sample matrix by shuffling first column.
            for (int i = 1; i < v; ++i)
            {
                Vector column = W.GetColumn(i);
                W1.CopyTo(column);
                // Every column holds the same values in a different order, so only the ordering
                // carries correlation.
                Shuffler.Shuffle(column, random);
            }
            // The first column is shuffled last because it served as the source for the copies
            // above.
            Shuffler.Shuffle(W1, random);

            // Compute sample covariance matrix.
            SymmetricMatrix S = SymmetricMatrix.FromOuterProduct(W);
            // Dividing by t matches the population normalization used for the first column.
            S.Multiply(1.0 / t);

            // Compute Cholesky decomposition of sample covariance matrix.
            // Set the overwrite flag of the decomposition.
            CholeskyDecomposition cd2 = S.GetCholeskyDecomposition();
            // Overwrite lets the decomposition reuse S, which is not needed afterwards.
            cd2.Overwrite = true;
            TriangularMatrix Cs = (TriangularMatrix)(cd2.LowerTriangularFactor.Transpose());

            // Compute correlated matrix using target correlation.
            W.Multiply(Cs.Solve(Ct));

            // Build target realizations Xi, i=1,...,v, ensuring the same order as in W.
            DenseVector vec = (DenseVector)Vector.Create(t);
            NumericalVariable[] nvs = new NumericalVariable[distributions.Length];

            for (int i = 0; i < v; ++i)
            {
                DenseVector column = (DenseVector)W.GetColumn(i);

                // Distributions that are neither continuous nor discrete reach the discrete branch
                // with a null dd.
                ContinuousDistribution cd = distributions[i] as ContinuousDistribution;
                DiscreteDistribution dd = distributions[i] as DiscreteDistribution;

                if (!ReferenceEquals(cd, null))
                    random.Fill(vec, cd);
                else
                    random.Fill(vec, dd);

                // Sort vec to be able to use the indices.
                Array.Sort(vec.StorageArray);

                // Ranks are one-based, so each column entry is replaced by the sorted sample at
                // its rank minus one, carrying W's ordering onto the target values.
                DenseVector ranks = Stats.Ranks(column, RankTiebreaker.Lowest, 0.0);
                for (int j = 0; j < t; ++j)
                    column[j] = vec[(int)ranks[j] - 1];

                nvs[i] = new NumericalVariable(column);
            }

            return nvs;
        }

        #endregion
    }
}
