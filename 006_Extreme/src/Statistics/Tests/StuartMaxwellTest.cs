/*
 * Tests marginal homogeneity of two paired categorical samples. It cross-tabulates them, forms the
 * differences between row and column marginals, and returns the quadratic form V·U⁻¹·V, where U is
 * the symmetric matrix built from those counts.
 */
using System;
using Extreme.Mathematics;
using Extreme.Statistics.Distributions;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.DataAnalysis;

namespace Extreme.Statistics.Tests
{
    /// <summary>
    /// Performs a Stuart-Maxwell test for the marginal homogenity of paired data.
    /// </summary>
    public sealed partial class StuartMaxwellTest : HypothesisTest
    {
        private ICategoricalVector sample1, sample2;

        #region Protected and private methods

        // Calculates the statistic
        protected override double CalculateStatistic()
        {
            if (sample1.CategoryIndex.Length != sample2.CategoryIndex.Length)
                throw new InvalidOperationException(
                    "The two samples must have the same number of levels.");
            if (sample1.Length != sample2.Length)
                throw new DimensionMismatchException(DimensionType.Length,
                    nameof(sample1), DimensionType.Length, nameof(sample2));

            var hist = Histogram.CreateHistogram2D(sample1, sample2);
            var rowSums = hist.GetRowSums();
            var columnSums = hist.GetColumnSums();

            int n =  sample1.CategoryIndex.Length;
            var symSet = new bool[n];
            // The last level is never considered. A level whose diagonal cell equals both its row
            // and column sums has no off-diagonal counts, so it would give an all-zero row in U
            // and is dropped.
            for (int i = 0; i < sample1.CategoryIndex.Length - 1; i++)
            {
                var t = hist[i, i];
                if (t != rowSums[i])
                    continue;
                if (t != columnSums[i])
                    continue;
                symSet[i] = true;
                n--;
            }
            // One more is removed for the last level, so with 3 levels and none dropped, U and V
            // are 2 by 2.
            n--;

            var U = Matrix.CreateSymmetric<double>(n);
            var V = Vector.Create<double>(n);

            // Fill U and V
            int j = 0;
            for (int i = 0; i < sample1.CategoryIndex.Length - 1; i++)
            {
                if (symSet[i])
                    continue;
                V[j] = rowSums[i] - columnSums[i];
                U[j, j] = rowSums[i] + columnSums[i] - 2.0*hist[i, i];
                int j2 = j + 1;
                for (int k = i + 1; k < sample1.CategoryIndex.Length - 1; k++)
                {
                    if (symSet[k])
                        continue;
                    // Only entries above the diagonal are set, relying on the symmetric matrix for
                    // the rest. j2 advances only over kept levels, so it stays aligned with j.
                    U[j, j2] = -(hist[i, k] + hist[k, i]);
                    j2++;
                }

                j++;
            }


            return V.DotProduct(U.Solve(V));
        }

        /// <summary>
        /// Gets the name of the test.
        /// </summary>
        /// <value>The test name.</value>
        public override string Name
        {
            get { return "Stuart-Maxwell test"; }
        }
        #endregion
    }
}
