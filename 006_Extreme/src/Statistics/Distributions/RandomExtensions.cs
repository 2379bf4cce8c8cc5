using System;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.Random;
using Extreme.Statistics.Random;
using Extreme.DataAnalysis;

namespace Extreme.Statistics.Distributions
{
    using Random = System.Random;
    /// <summary>
    /// Extension methods on the <see cref="Random"/> class.
    /// </summary>
    public static class RandomExtensions
    {
        // Implementation taken from: http://stats.stackexchange.com/questions/15011/generate-a-random-variable-with-a-defined-correlation-to-an-existing-variables

        /// <summary>
        /// Generates a set of random variates with the specified marginal distributions and the correlation
        /// matrix provided.
        /// </summary>
        /// <param name="random">The source of randomness.</param>
        /// <param name="numberOfSamples">The number of samples to generate.</param>
        /// <param name="distributions">The marginal distributions.</param>
        /// <param name="correlations">The correlation matrix.</param>
        /// <returns>An array of random variables with the specified properties.</returns>
        /// <remarks>
        /// <para>
        /// From the StackExchange post: 
        /// “Let's take the firm approach of what is exactly that we want to induce, correlation.
        /// Then akin that to Gaussian copula we do the analogue to Normal: we go to the ultimate normal version
        /// of our variables, which are uncorrelated standard normals. We write our correlation matrix as $R=\frac{CC'}{n}$,
        /// where $C$ is the Cholesky decomposition (lower half).
        /// We choose the representation $CX$ to impose upon our sample $X$ (which is from some normal, e.g. nonstandard).
        /// Then we shall get a sample $\frac{\mathop{cov}(CX)}{\sqrt{\mathop{var}(CX)\mathop{var}(CX)}}=R$.
        /// Hense then we exactly getting the ultimate normal with our target correlation,
        /// and then akin to "Gaussian half" of Gaussian copula, we invert the normals to our desired distributions
        /// and get back a sample of say F and G of which we know the correlation because we speak latently of
        /// our Gaussian vector.”
        /// </para>
        /// </remarks>
        public static Vector<double>[] CorrelatedSamples(
            this Random random, int numberOfSamples, Distribution[] distributions, SymmetricMatrix<double> correlations)
        {
            CF.O(random, nameof(random));
            CF.O(correlations, nameof(correlations));
            CF.O(distributions, nameof(distributions));
            CF.O(numberOfSamples, 2, nameof(numberOfSamples));

            // The matrix must be square with one row per distribution. Column j of the result
            // follows distributions[j].
            if (correlations.RowCount != distributions.Length)
            {
                throw new DimensionMismatchException(
                    DimensionType.Unknown, nameof(correlations), DimensionType.Length, nameof(distributions));
            }

            var diag = correlations.GetDiagonal();
            // The tolerance is 1000 times double machine epsilon. Diagonal entries that are within
            // rounding of 1 are accepted.
            if (Math.Abs(diag.Max() - 1) + Math.Abs(diag.Min() - 1) > 2.220446049250313e-13)
            {
                throw new ArgumentException("The supplied matrix is not a correlation matrix: its diagonal elements are not all equal to one.");
            }

            var distributionCount = distributions.Length;
            int numberOfRandomVariables = numberOfSamples;
            
            TriangularMatrix<double> cholesky;
            try
            {
                // Transposing the lower factor L gives the upper triangle U with R = UᵀU.
                // Multiplying row samples by U on the right therefore imposes R.
                cholesky = (TriangularMatrix<double>)correlations.GetCholeskyDecomposition().LowerTriangularFactor.Transpose();
            }
            catch (MatrixNotPositiveDefiniteException nonCorrelationMatrixException)
            {
                throw new ArgumentException(
                    "The supplied matrix is not a correlation matrix: it is not positive definite.", 
                    nonCorrelationMatrixException);
            }

            var residuals = Matrix.Create<double>(numberOfSamples, distributionCount);
            var firstResidualVector = (DenseVector<double>)residuals.GetColumn(0);

            // Normal scores are taken at the evenly spaced probabilities i/(n+1) and placed in
            // mirrored pairs. Example: n = 4 gives ±0.8416 and ±0.2533. Because of the pairing,
            // the column mean is exactly zero.
            var numberToGenerate = numberOfSamples / 2;
            var interval = 1.0 / ((double)numberOfSamples + 1);
            for (int i = 1; i <= numberToGenerate; i++)
            {
                var value = NormalDistribution.Standard.InverseDistributionFunction(i * interval);
                firstResidualVector[i - 1] = value;
                firstResidualVector[firstResidualVector.Length - i] = -value;
            }

            // Standardize this vector
            var scaleFactor = 1.0 / Stats.PopulationStandardDeviation(firstResidualVector);
            firstResidualVector.MultiplyInPlace(scaleFactor);
            
            // Every other column is a copy of the same scores in an independent random order. This
            // gives identical marginals with only chance correlation, which is removed below.
            for (int columnIndex = 1; columnIndex < distributionCount; columnIndex++)
            {
                var column = residuals.GetColumn(columnIndex);
                firstResidualVector.CopyTo(column);

                // Reshuffle CDFs of each standard normal
                Shuffler.Shuffle(column, random);
            }

            // After the above, reshuffle the CDF of the original, to make the first column normal, too.
            Shuffler.Shuffle(firstResidualVector, random);

            // Now we have random normals. Now to normalize them as a system all at once ....
            var covMat = SymmetricMatrix<double>.FromOuterProduct(residuals);
            // Dividing by n, to match the population standard deviation used above, turns the
            // cross-product matrix into the sample covariance of the columns.
            covMat.MultiplyInPlace(1.0 / numberOfSamples);
            
            var choleskyDecomposition = covMat.GetCholeskyDecomposition();
            choleskyDecomposition.Overwrite = true;
            var covDecomp = (TriangularMatrix<double>)choleskyDecomposition.LowerTriangularFactor.Transpose();

            // Right-multiplying by (covariance factor)⁻¹·U first whitens the columns to identity
            // sample covariance and then imposes the target. The resulting sample correlation
            // equals the target matrix up to rounding.
            residuals = (DenseMatrix<double>)residuals.Multiply(covDecomp.Solve(cholesky));

            var x = Vector.Create<double>(numberOfRandomVariables);
            var result = new Vector<double>[distributions.Length];

            for (int distIndex = 0; distIndex < distributionCount; distIndex++)
            {
                var R = (DenseVector<double>)residuals.GetColumn(distIndex);

                var continuousDist = distributions[distIndex] as ContinuousDistribution;
                var discreteDist = distributions[distIndex] as DiscreteDistribution;

                if (continuousDist != null)
                {
                    // Any distribution that is not continuous goes down the discrete branch.
                    Fill(random, x, continuousDist);
                }
                else
                {
                    Fill(random, x, discreteDist);
                }

                // Sorting the drawn values in place lets rank r pick the r-th smallest draw.
                Array.Sort(x.Storage.Values);

                // The ranks are 1-based, hence the -1 below. Ties take the lowest rank. Each
                // column then keeps the rank order of its correlated normals but has the target
                // marginal.
                var ranks = Stats.Ranks(R, DataAnalysis.RankTiebreaker.Lowest, 0.0);

                for (int i = 0; i < numberOfRandomVariables; i++)
                {
                    R[i] = x[(int)ranks[i] - 1];
                }

                result[distIndex] = R;
            }

            return result;
        }

        /// <summary>
        /// Fills an array of double values with realizations from a continuous distribution.
        /// </summary>
        /// <param name="random">The <see cref="Random"/> object to use for generating random numbers.</param>
        /// <param name="samples">An array of <see cref="Double"/> values to be filled with random samples.</param>
        /// <param name="distribution">The distribution from which to sample.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="random" /> is <see langword="null" />.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        ///   <paramref name="samples" /> is <see langword="null" />.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        ///   <paramref name="distribution" /> is <see langword="null" />.
        /// </exception>
        /// <remarks>
        /// <para>
        /// Quick information: [Data Distribution | Simulation | Serial | Sampling]
        /// </para>
        /// </remarks>
        /// <example>
        /// <para>
        /// The following code generates a sample of 1000 random numbers from a uniform distribution on [0, 1].
        /// </para>
        /// <code language="C#" source="Distributions/ContinuousDistributionExamples.cs" region="Type 2 Sampling" />
        /// <code language="VB" source="Distributions/ContinuousDistributionExamples.vb" region="Type 2 Sampling" />
        /// <code language="C++/CLI" source="Distributions/ContinuousDistributionExamples.cpp" region="Type 2 Sampling" />
        /// <code language="F#" source="Extreme.Statistics.Examples.FSharp/Distributions/ContinuousDistributionExamples.fs" region="Type 2 Sampling" />
        /// <behaviors SelectionRange="9, 1" />
        /// </example>
        public static void Fill(this Random random, double[] samples, ContinuousDistribution distribution)
        {
            #region Preconditions

            CF.O(samples, nameof(samples));
            CF.O(distribution, nameof(distribution));

            #endregion // Preconditions

            // This fills the whole array from index 0.
            Fill(random, samples, 0, samples.Length, distribution);
        }

        /// <summary>
        /// Fills a vector of double values with realizations from a continuous distribution.
        /// </summary>
        /// <param name="random">The <see cref="Random"/> object to use for generating random numbers.</param>
        /// <param name="samples">A vector of double values to be filled with random samples.</param>
        /// <param name="distribution">The distribution from which to sample.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="random"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="samples"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="distribution"/> is <see langword="null"/>.
        /// </exception>
        /// <remarks>
        /// <para>
        /// Quick information: [Data Distribution | Simulation | Serial | Sampling]
        /// </para>
        /// </remarks>
        /// <example>
        /// <para>
        /// The following code generates a sample of 1000 random values from a uniform distribution on [0, 1].
        /// </para>
        /// <code language="C#" source="Distributions/ContinuousDistributionExamples.cs" region="Type 3 Sampling" />
        /// <code language="VB" source="Distributions/ContinuousDistributionExamples.vb" region="Type 3 Sampling" />
        /// <code language="C++/CLI" source="Distributions/ContinuousDistributionExamples.cpp" region="Type 3 Sampling" />
        /// <code language="F#" source="Extreme.Statistics.Examples.FSharp/Distributions/ContinuousDistributionExamples.fs" region="Type 3 Sampling" />
        /// <behaviors SelectionRange="9, 1" />
        /// </example>
        public static void Fill(this Random random, Vector<double> samples, ContinuousDistribution distribution)
        {
            #region Preconditions

            CF.O(samples, nameof(samples));
            CF.O(distribution, nameof(distribution));

            #endregion // Preconditions

            distribution.SampleInto(random, samples);
        }

        /// <summary>
        /// Fills an array of double values with realizations from a uniform distribution on the interval [0, 1).
        /// </summary>
        /// <param name="random">The <see cref="Random"/> object to use for generating random numbers.</param>
        /// <param name="samples">An array of <see cref="Double"/> values to be filled with random samples.</param>
        /// <param name="startIndex">
        /// The zero-based index in <paramref name="samples"/> at which to start filling the <paramref name="samples"/> array with
        /// random samples.
        /// </param>
        /// <param name="length">The number of samples to store in the <paramref name="samples"/> array.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="samples"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="startIndex"/> is negative.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="length"/> is negative.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// <paramref name="startIndex"/> + <paramref name="length"/>: <paramref name="samples"/> does not have enough space for the requested number of samples.
        /// </exception>
        /// <remarks>
        /// <para>
        /// Quick information: [Data Distribution | Simulation | Serial | Sampling uniform]
        /// </para>
        /// </remarks>
        /// <example>
        /// <para>
        /// The following code generates a sample of 1000 random numbers from a uniform distribution on [0, 1].
        /// </para>
        /// <code language="C#" source="Distributions/ContinuousDistributionExamples.cs" region="Type 2 Sampling" />
        /// <code language="VB" source="Distributions/ContinuousDistributionExamples.vb" region="Type 2 Sampling" />
        /// <code language="C++/CLI" source="Distributions/ContinuousDistributionExamples.cpp" region="Type 2 Sampling" />
        /// <code language="F#" source="Extreme.Statistics.Examples.FSharp/Distributions/ContinuousDistributionExamples.fs" region="Type 2 Sampling" />
        /// <behaviors SelectionRange="9, 1" />
        /// </example>
        public static void Fill(this Random random, double[] samples, int startIndex, int length)
        {
            #region Preconditions

            CF.O(samples, nameof(samples));
            CF.O(startIndex, 0, nameof(startIndex));
            CF.O(length, 0, nameof(length));

            // The check covers the whole range being written, startIndex through startIndex +
            // length - 1.
            if (startIndex + length > samples.Length)
            {
                throw new ArgumentException(Resources.GetString("cpyNoSpace"));
            }

            #endregion // Preconditions

            for (int i = 0; i < length; i++)
            {
                // NextDouble gives values in [0, 1).
                samples[startIndex + i] = random.NextDouble();
            }
        }

        /// <summary>
        /// Fills an array of double values with realizations from a continuous distribution.
        /// </summary>
        /// <param name="random">The <see cref="Random"/> object to use for generating random numbers.</param>
        /// <param name="samples">An array of <see cref="Double"/> values to be filled with random samples.</param>
        /// <param name="startIndex">
        /// The zero-based index in <paramref name="samples"/> at which to start filling the <paramref name="samples"/> array with
        /// realizations of the specified distribution.
        /// </param>
        /// <param name="length">The number of samples to store in the <paramref name="samples"/> array.</param>
        /// <param name="distribution">The distribution from which to sample.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="random"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="samples"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="distribution"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="startIndex"/> is negative.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="length"/> is negative.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// <paramref name="startIndex"/> + <paramref name="length"/>: <paramref name="samples"/> does not have enough space for the requested number of samples.
        /// </exception>
        public static void Fill(this Random random, double[] samples, int startIndex, int length, ContinuousDistribution distribution)
        {
            #region Preconditions

            CF.O(distribution, nameof(distribution));
            CF.O(samples, nameof(samples));
            CF.O(startIndex, 0, nameof(startIndex));
            CF.O(length, 0, nameof(length));

            if (startIndex + length > samples.Length)
            {
                throw new ArgumentException(Resources.GetString("cpyNoSpace"));
            }

            #endregion // Preconditions

            distribution.SampleInto(random, samples, startIndex, length);
        }

        /// <summary>
        /// Fills an array of values with realizations from a discrete distribution.
        /// </summary>
        /// <param name="random">The random number generator to use.</param>
        /// <param name="samples">An array of <see cref="Int32"/> values to be filled with random samples.</param>
        /// <param name="distribution">The distribution from which to sample.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="random" /> is <see langword="null" />.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        ///   <paramref name="samples" /> is <see langword="null" />.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        ///   <paramref name="distribution" /> is <see langword="null" />.
        /// </exception>
        /// <remarks>
        /// <para>
        /// Quick information: [Data Distribution | Simulation | Serial | Sampling discrete]
        /// </para>
        /// </remarks>
        public static void Fill(this Random random, int[] samples, DiscreteDistribution distribution)
        {
            #region Preconditions

            CF.O(samples, nameof(samples));
            CF.O(distribution, nameof(distribution));

            #endregion // Preconditions

            distribution.Sample(random, samples);
        }

        /// <summary>
        /// Fills an array of values with realizations from a discrete distribution.
        /// </summary>
        /// <param name="random">The random number generator to use.</param>
        /// <param name="samples">A vector of values to be filled with random samples.</param>
        /// <param name="distribution">The distribution from which to sample.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="random"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="samples"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="distribution"/> is <see langword="null"/>.
        /// </exception>
        /// <remarks>
        /// <para>
        /// Quick information: [Data Distribution | Simulation | Serial | Sampling discrete]
        /// </para>
        /// </remarks>
        public static void Fill(this Random random, Vector<double> samples, DiscreteDistribution distribution)
        {
            #region Preconditions

            CF.O(samples, nameof(samples));
            CF.O(distribution, nameof(distribution));

            #endregion // Preconditions

            for (int i = 0; i < samples.Length; i++)
            {
                // Integer draws are stored as doubles, so the same vector can serve both marginal
                // types in the correlated sampler.
                samples.SetValue(distribution.Sample(random), i);
            }
        }

        /// <summary>
        /// Fills an array of values with realizations from a discrete distribution.
        /// </summary>
        /// <param name="random">The random number generator to use.</param>
        /// <param name="samples">An array of <see cref="Int32"/> values to be filled with random samples.</param>
        /// <param name="startIndex">
        /// The zero-based index in <paramref name="samples"/> at which to start filling the <paramref name="samples"/> array with
        /// realizations of the specified distribution.
        /// </param>
        /// <param name="length">The number of samples to store in the <paramref name="samples"/> array.</param>
        /// <param name="distribution">The distribution from which to sample.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="random" /> is <see langword="null" />.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        ///   <paramref name="samples" /> is <see langword="null" />.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        ///   <paramref name="distribution" /> is <see langword="null" />.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="startIndex"/> is negative.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="length"/> is negative.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// <paramref name="startIndex" /> + <paramref name="length" />: <paramref name="samples" /> does not have enough space for the requested number of samples.
        /// </exception>
        /// <remarks>
        /// <para>
        /// Quick information: [Data Distribution | Simulation | Serial | Sampling discrete]
        /// </para>
        /// </remarks>
        public static void Fill(this Random random, int[] samples, int startIndex, int length, DiscreteDistribution distribution)
        {
            #region Preconditions

            CF.O(distribution, nameof(distribution));
            CF.O(samples, nameof(samples));
            CF.O(startIndex, 0, nameof(startIndex));
            CF.O(length, 0, nameof(length));

            if (startIndex + length > samples.Length)
            {
                throw new ArgumentException(Resources.GetString("cpyNoSpace"));
            }

            #endregion // Preconditions

            distribution.Sample(random, samples, startIndex, length);
        }

        /// <summary>
        /// Fills an array of integer values with non-negative random integers.
        /// </summary>
        /// <param name="random">The <see cref="Random"/> object to use for generating random numbers.</param>
        /// <param name="samples">An array of integer values to be filled with random samples.</param>
        /// <param name="startIndex">
        /// The zero-based index in <paramref name="samples"/> at which to start filling the <paramref name="samples"/> array with
        /// random samples.
        /// </param>
        /// <param name="length">The number of samples to store in the <paramref name="samples"/> array.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="samples"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="startIndex"/> is negative.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="length"/> is negative.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// <paramref name="startIndex"/> + <paramref name="length"/>: <paramref name="samples"/> does not have enough space for the requested number of samples.
        /// </exception>
        /// <remarks>
        /// <para>
        /// Quick information: [Data Distribution | Simulation | Serial | Sampling uniform]
        /// </para>
        /// </remarks>
        public static void Fill(this Random random, int[] samples, int startIndex, int length)
        {
            #region Preconditions

            CF.O(samples, nameof(samples));
            CF.O(startIndex, 0, nameof(startIndex));
            CF.O(length, 0, nameof(length));

            if (startIndex + length > samples.Length)
            {
                throw new ArgumentException(Resources.GetString("cpyNoSpace"));
            }

            #endregion // Preconditions

            for (int i = 0; i < length; i++)
            {
                // Random.Next() returns values in [0, Int32.MaxValue), so all values are
                // non-negative.
                samples[startIndex + i] = random.Next();
            }
        }

        /// <summary>
        /// Generates a sample from the given distribution.
        /// </summary>
        /// <param name="random">The random number generator to use to draw the sample.</param>
        /// <param name="distribution">The distribution to generate a sample from.</param>
        /// <returns>
        /// A floating-point sample from the given distribution.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="distribution"/> is <see langword="null"/>.
        /// </exception>
        /// <example>
        /// <code language="C#" source="Distributions/AbsoluteHalfNormalDistributionExamples.cs" region="Sampling" />
        /// <behaviors SelectionRange="9, 1" />
        /// </example>
        public static double NextDouble(this Random random, ContinuousDistribution distribution)
        {
            #region Preconditions

            CF.O(distribution, nameof(distribution));

            #endregion // Preconditions

            return distribution.Sample(random);
        }

        /// <summary>
        /// Generates a sample from the given distribution.
        /// </summary>
        /// <param name="random">The random number generator to use to draw the sample.</param>
        /// <param name="distribution">The distribution to generate a sample from.</param>
        /// <returns>
        /// An integer sample from the given distribution.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="distribution"/> is <see langword="null"/>.
        /// </exception>
        public static int Next(this Random random, DiscreteDistribution distribution)
        {
            #region Preconditions

            CF.O(distribution, nameof(distribution));

            #endregion // Preconditions

            return distribution.Sample(random);
        }
    }
}
