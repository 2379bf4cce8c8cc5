/*
 * Models a normal distribution over vectors, given a mean vector and a covariance matrix, with
 * sampling, a log density and a joint distribution function. CreateFactor lazily builds a square
 * factor of the covariance and the log-density constant; sampling and the log density both call it
 * before reading either field. The distribution function dispatches on dimension: one uses the
 * univariate normal, a triangular covariance multiplies marginals, two and three reduce to
 * one-dimensional angular integrals built on Phi, four uses adaptive cubature, and higher
 * dimensions use randomized quasi-Monte Carlo. The last two share GetScaledLimits.
 */
using System;
using Extreme.Mathematics;
using Extreme.Mathematics.Calculus;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Statistics.Random;
using Extreme.Statistics.Distributions;
using ExtremeMath = Extreme.Mathematics.Elementary;
using M = System.Math;
using Extreme.Mathematics.Numerics;

namespace Extreme.Statistics.Distributions
{
    using Random = System.Random;
    /// <summary>
    /// Represents a multivariate normal distribution.
    /// </summary>
    [Serializable]
    [System.Diagnostics.DebuggerDisplay("Order={Order}")]
    public sealed class MultivariateNormalDistribution
        : MultivariateContinuousDistribution
    {
        #region Private fields

        /// <summary>
        /// Kept as the caller's reference; GetMeans returns this same reference.
        /// </summary>
        private Extreme.Mathematics.Vector<double> mean;
        private Extreme.Mathematics.Matrix<double> covarianceMatrix;
        /// <summary>
        /// Null until CreateFactor runs; afterwards a matrix F whose product with its transpose
        /// reproduces the covariance, with negative eigenvalues clipped to zero on the eigenvalue
        /// route.
        /// </summary>
        private Matrix<double> factor; // factor when sampling
        /// <summary>
        /// Valid only after CreateFactor: minus half of n times a fixed constant, minus log |det
        /// F|.
        /// </summary>
        private double scale; // precompute part of log PDF

        #endregion
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="MultivariateNormalDistribution"/> class with the given order.
        /// </summary>
        /// <remarks>
        /// <para>The parameters are initialized to yield
        /// a standard normal distribution.</para>
        /// </remarks>
        /// <param name="order">The order.</param>
        public MultivariateNormalDistribution(int order)
            : this(Vector.CreateConstant(order, 0.0))
        {
        }

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="MultivariateNormalDistribution"/> class with the given
        /// mean vector and unit (1) covariance matrix.
        /// </summary>
        /// <param name="mean">The list of means.</param>
        public MultivariateNormalDistribution(Vector<double> mean)
            : base(mean.OrderOf())
        {
            Require.ReferenceArgumentNotNull(mean, "mean");
            // An empty mean would give a distribution of order 0, which is rejected here as in the
            // other constructor.
            if (mean.Length == 0)
            {
                throw new ArgumentOutOfRangeException("mean");
            }
            this.mean = mean;
            // A diagonal of ones gives independent components with unit variance.
            this.covarianceMatrix
                = Matrix.CreateDiagonal(Vector.CreateConstant(mean.Length, 1.0));
        }

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="MultivariateNormalDistribution"/> class with the given
        /// mean and covariance matrix.
        /// </summary>
        /// <param name="mean">The list of means.</param>
        /// <param name="covarianceMatrix">The covariance matrix.</param>
        public MultivariateNormalDistribution(
            Vector<double> mean,
            Matrix<double> covarianceMatrix)
            : base(mean.OrderOf())
        {
            Require.ReferenceArgumentNotNull(mean, "mean");
            Require.ReferenceArgumentNotNull(covarianceMatrix, "covarianceMatrix");

            if(mean.Length == 0)
            {
                throw new ArgumentOutOfRangeException("mean");
            }

            // Only the row count is compared with the mean; no factorization happens here, it is
            // deferred to the first sample or density call.
            if(mean.Length != covarianceMatrix.RowCount)
            {
                throw new DimensionMismatchException(
                    DimensionType.Row,
                    "covarianceMatrix",
                    DimensionType.Length,
                    "mean");
            }
            this.mean = mean;
            this.covarianceMatrix = covarianceMatrix;
        }

        #endregion
        #region Nested lazy initializations

        // Lazily create the factor for sampling.
        private void CreateFactor()
        {
            // Runs its work once; later samples and density evaluations reuse factor and scale.
            if (factor != null) return;

            if (factor == null)
            {
                // The Cholesky factor is kept only when its estimated condition number is below
                // 10000; an ill-conditioned factor, a non-positive-definite matrix or a singular
                // one all leave usedCholesky false and fall through to the eigenvalue route.
                bool usedCholesky = false;
                try
                {
                    factor
                        = covarianceMatrix.GetCholeskyDecomposition().LowerTriangularFactor;
                    usedCholesky = factor.EstimateConditionNumber() < 10000.0;
                }
                catch (MatrixNotPositiveDefiniteException)
                {
                }
                catch (MatrixSingularException)
                {
                }

                if (!usedCholesky)
                {
                    // covariance matrix is positive semi-definite; singular
                    EigenvalueDecomposition<double> eigenValueDecomposition
                        = covarianceMatrix.GetEigenvalueDecomposition();

                    // With eigenvectors V and eigenvalues λ, F = V·diag(sqrt(max(λ, 0))) satisfies
                    // F Fᵀ = V diag(λ) Vᵀ once negative eigenvalues are clipped to zero;
                    // eigenvalues 4 and -1e-17 scale the two columns by 2 and 0.
                    factor = eigenValueDecomposition.Eigenvectors
                        .ScaleColumnsInPlace(
                            Vector.Sqrt(
                                Vector.Max(eigenValueDecomposition.Eigenvalues,0.0)));
                }
            }

            int n = mean.Length;

            // Because F Fᵀ equals the covariance on either route, log |det F| is half its
            // log-determinant; the absolute value matters on the eigenvector route, whose
            // determinant can carry a negative sign.
            scale = -(
                    0.5 * n * 1.8378770664093456
                    + M.Log(M.Abs(factor.GetDeterminant()))
                );
        }

        #endregion
        #region Private sampling methods

        /// <summary>
        /// Implements the logic for filling a sample.
        /// </summary>
        /// <param name="random">The random.</param>
        /// <param name="sample">The sample.</param>
        protected override void FillSampleCore(Random random, Vector<double> sample)
        {
            Require.ReferenceArgumentNotNull(random, "random");
            Require.ReferenceArgumentNotNull(sample, "sample");

            // Must come before the multiply, since factor is null until CreateFactor has run.
            CreateFactor();
            // The sample is filled with independent standard normals z, then overwritten by F·z
            // plus the mean; F·z has covariance F Fᵀ, the covariance matrix.
            NormalDistribution.Standard.SampleInto(random, sample);
            sample
                .MultiplyInPlace(factor, MatrixOperationSide.Left)
                .AddInPlace(mean);
        }

        #endregion
        #region Private methods

        // Standard normal distribution function.
        private double Phi(double z)
        {
            // The tail is computed at |z| and complemented for positive z at the end, so only
            // nonnegative arguments reach the approximations.
            double zabs = M.Abs(z);

            // |z| > 37
            if (zabs > 37)
            {
                // For |z| above 37 the result is set to exactly 1 or 0 without evaluating
                // anything.
                return z > 0.0 ? 1.0 : 0.0;
            }

            // |z| <= 37
            double expntl, p;
            // Below the cutoff, a degree-6 over degree-7 polynomial ratio in |z|, times the
            // Gaussian factor, gives the lower tail; at z = 0 it is 220.206867912376 /
            // 440.413735824752 = 0.5.
            if (zabs < 7.07106781186547)
            {
                p = 0.0352624965998911 * zabs + 0.700383064443688;
                p = p * zabs + 6.37396220353165;
                p = p * zabs + 33.912866078383;
                p = p * zabs + 112.079291497871;
                p = p * zabs + 221.213596169931;
                p = p * zabs + 220.206867912376;
                expntl = Math.Exp(-zabs * zabs / 2.0) * p;

                p = 0.0883883476483184 * zabs + 1.75566716318264;
                p = p * zabs + 16.064177579207;
                p = p * zabs + 86.7807322029461;
                p = p * zabs + 296.564248779674;
                p = p * zabs + 637.333633378831;
                p = p * zabs + 793.826512519948;
                p = p * zabs + 440.413735824752;
                expntl = expntl / p;
            }
            else
            {
                // Above the cutoff the Gaussian factor is divided by a continued fraction in |z|,
                // evaluated from the innermost term outward, and by a fixed constant.
                p = zabs + 0.65;
                p = zabs + 4.0 / p;
                p = zabs + 3.0 / p;
                p = zabs + 2.0 / p;
                p = zabs + 1.0 / p;
                expntl = Math.Exp(-zabs * zabs / 2.0) / p / 2.506628274631;
            }

            // The computed value is the lower tail at -|z|, so positive z takes its complement; z
            // = 0 keeps 0.5.
            if (z > 0.0) expntl = 1.0 - expntl;
            return expntl;
        }

        /// <summary>
        /// Returns the probability that two standard normals with correlation r exceed ah and ak
        /// respectively; BivariateDistributionFunction passes sign-flipped limits so this becomes a
        /// lower-orthant probability.
        /// </summary>
        private double Bivariate(double ah, double ak, double r)
        {
            // Limits of magnitude 100 or more skip the integral: both at or above 100 give 0, both
            // at or below -100 give 1, and in a mixed case Phi of the other limit, at or below
            // -100, returns exactly 0.
            if (
                (Math.Abs(ah) >= 100.0) &&
                (Math.Abs(ak) >= 100.0)
                )
            {
                if ((ah >= 100.0) && (ak >= 100.0))
                    return 0.0;
                if ((ah <= -100.0) && (ak <= -100.0))
                    return 1.0;
                if (ah >= 100.0)
                    return Phi(ak);
                if (ak >= 100.0)
                    return Phi(ah);
            }


            // res starts at the value for the correlation extreme of the same sign: for r = 1 both
            // events reduce to exceeding max(ah, ak); for r = -1 they need ah < Z < -ak, and
            // Phi(-ah) - Phi(ak) is held at 0 when that interval is empty.
            double rs = Math.Sign(r);
            double res;
            if (rs <= 0)
                res = Math.Max(0.0,
                    Phi(-ah) - Phi(ak));
            else
                res = Phi(-Math.Max(ah, ak));

            Func<double, double> integrand = delegate(double phi)
                    {
                        return
                            Math.Exp(-0.5 * (
                            ExtremeMath.Pow((ah * Math.Sin(phi) - ak) / Math.Cos(phi), 2) +
                            ah * ah));
                    };
            // Subtracting the angular integral from asin(r) to ±π/2, scaled by 1/(2π), moves from
            // that extreme to the actual correlation.
            double res2 = res - 0.5 / Math.PI *
                FunctionMath.Integrate(integrand, Math.Asin(r), rs * (Math.PI / 2.0));

            // Rounding in the quadrature can push the difference past 0 or 1; the clip bounds it.
            return ExtremeMath.Clip(0.0, 1.0, res2);
        }

        private double BivariateDistributionFunction(Vector<double> x)
        {
            // h = (mean - x)/σ turns P(X ≤ x, Y ≤ y) into both flipped standardized components
            // exceeding h and k; flipping both signs leaves r unchanged.
            double sigma1 = Math.Sqrt(covarianceMatrix[0, 0]);
            double sigma2 = Math.Sqrt(covarianceMatrix[1, 1]);
            double r = covarianceMatrix[1, 0] / (sigma1 * sigma2);
            double h = (mean[0] - x[0]) / sigma1;
            double k = (mean[1] - x[1]) / sigma2;
            return Bivariate(h, k, r);
        }

        /// <summary>
        /// Angular integrand for the first variable's correlations: a Gaussian term in h1 and h2
        /// times Phi of the conditioned third limit; d divides by r1, so callers never pass r1 = 0.
        /// </summary>
        private double TrivariateIntegrand(double phi,
            double h1, double h2, double h3,
            double r1, double r2, double r3)
        {
            double sn = Math.Sin(phi);
            double cs = ExtremeMath.Pow(Math.Cos(phi), 2);
            double a = 0.5 * (ExtremeMath.Pow(h1 * sn - h2, 2) / cs + h1 * h1);
            double d = sn * r2 / r1;
            double b = h3 * cs - h1 * (d - r3 * sn) - h2 * (r3 - sn * d);
            double c = Math.Sqrt(cs * (cs - d * d - r3 * (r3 - 2.0 * sn * d)));
            return Math.Exp(-a) * Phi(b / c);
        }

        private double Trivariate(double[] limits, double[] correlations)
        {
            // permute such that correlations[2] is the largest correlation coefficient
            if (Math.Abs(correlations[0]) > Math.Abs(correlations[1]))
            {
                if (Math.Abs(correlations[0]) > Math.Abs(correlations[2]))
                {
                    double t = limits[0]; limits[0] = limits[2]; limits[2] = t;
                    t = correlations[0]; correlations[0] = correlations[2]; correlations[2] = t;
                }
            }
            else
            {
                if (Math.Abs(correlations[1]) > Math.Abs(correlations[2]))
                {
                    double t = limits[0]; limits[0] = limits[1]; limits[1] = t;
                    t = correlations[1]; correlations[1] = correlations[2]; correlations[2] = t;
                }
            }

            double a = 0;
            // Skipping a zero correlation avoids an empty range and the division by r1 inside
            // TrivariateIntegrand.
            if (correlations[0] != 0)
                a = a +
                    FunctionMath.Integrate(delegate(double phi)
                    {
                        return TrivariateIntegrand(phi, limits[0], limits[1], limits[2],
                            correlations[0], correlations[1], correlations[2]);
                    },
                    0.0, Math.Asin(correlations[0]));

            if (correlations[1] != 0)
                a = a +
                    FunctionMath.Integrate(delegate(double phi)
                    {
                        // Swapping the second and third limits and the first two correlations lets
                        // the same integrand handle the ρ13 term.
                        return TrivariateIntegrand(phi, limits[0], limits[2], limits[1],
                            correlations[1], correlations[0], correlations[2]);
                    },
                    0.0, Math.Asin(correlations[1]));

            // Phi(limits[0]) times the lower-orthant probability of the other two is the value
            // when the first variable is uncorrelated with them; the two integrals, divided by 2π,
            // add the effect of ρ12 and ρ13.
            return Phi(limits[0]) * Bivariate(-limits[1], -limits[2], correlations[2]) + a / (2.0 * Math.PI);
        }

        private double TrivariateDistributionFunction(Vector<double> x)
        {
            double sigma1 = Math.Sqrt(covarianceMatrix[0, 0]);
            double sigma2 = Math.Sqrt(covarianceMatrix[1, 1]);
            double sigma3 = Math.Sqrt(covarianceMatrix[2, 2]);
            // Unlike the bivariate case these are (x - mean)/σ, because Trivariate works with
            // upper bounds directly.
            double[] limits = new double[]
            {
                (x[0] - mean[0]) / sigma1,
                (x[1] - mean[1]) / sigma2,
                (x[2] - mean[2]) / sigma3
            };
            double[] correlations = new double[]
            {
                covarianceMatrix[0, 1] / (sigma1 * sigma2),
                covarianceMatrix[0, 2] / (sigma1 * sigma3),
                covarianceMatrix[1, 2] / (sigma2 * sigma3)
            };
            return Trivariate(limits, correlations);
        }

        // Scales the rows of the Cholesky factor and the centered limits
        // by the diagonal elements of the factor.
        private double[] GetScaledLimits(Vector<double> x, out Matrix<double> scaledFactor)
        {
            // Requires a positive definite covariance: Cholesky is called directly, and nothing
            // here catches its failure or falls back to eigenvalues.
            int n = covarianceMatrix.RowCount;
            DenseVector<double> limits = (x - mean).AsDenseVector();
            scaledFactor = covarianceMatrix.GetCholeskyDecomposition().LowerTriangularFactor;
            for (int i = 0; i < n; i++)
            {
                double diagonal = scaledFactor[i, i];
                for (int j = 0; j < i; j++)
                {
                    // Only strictly lower entries are divided; diagonal entries keep their values,
                    // and both callers read only the strictly lower part.
                    scaledFactor[i, j] = scaledFactor[i, j] / diagonal;
                }
                // With L y = x - mean, dividing row i by L_ii turns the row condition into y_i ≤
                // limits[i] - Σ_{j<i} scaledFactor[i, j]·y_j, the form both callers evaluate.
                limits[i] = limits[i] / diagonal;
            }
            return limits.Storage.Values;
        }

        private double IntegrateDistributionFunction(Vector<double> x)
        {
            int n = covarianceMatrix.RowCount;

            Func<double, double> phi = NormalDistribution.Standard.DistributionFunction;
            Func<double, double> phiInv = NormalDistribution.Standard.InverseDistributionFunction;

            Matrix<double> scaledFactor;
            double[] limits = GetScaledLimits(x, out scaledFactor);

            AdaptiveIntegratorND integrator = new AdaptiveIntegratorND();
            DenseVector<double> unifVector = Vector.Create<double>(n - 1);
            // Sequential conditioning: the first conditional probability is Phi(limits[0]), each
            // later one depends on normals drawn by inverting earlier ones, and the product,
            // integrated over the (n-1)-dimensional unit cube, equals the probability.
            double a1limit = phi(limits[0]);

            // unifVector is a buffer shared by all integrand calls; each call writes entries
            // 0..i-1 before reading them, so nothing carries over between points.
            integrator.Integrand = delegate(Vector<double> uVector)
            {
                double a0 = a1limit;
                double simVal = a0;

                for (int i = 1; i < n; i++)
                {
                    // u·a0 lies in [0, a0], so the inverse gives a standard normal value below the
                    // previous conditional limit.
                    unifVector[i - 1] = phiInv(uVector[i - 1] * a0);
                    double c0 = limits[i];
                    for (int j = 0; j < i; j++)
                    {
                        c0 -= scaledFactor[i, j] * unifVector[j];
                    }
                    a0 = phi(c0);
                    simVal = simVal * a0;
                }
                return simVal;
            };
            // In the four-dimensional case this integrates over a three-dimensional cube with the
            // Order9 rule to relative tolerance 1e-8.
            integrator.IntegrationRule = AdaptiveIntegratorNDRule.Order9;
            integrator.LowerBounds = Vector.CreateConstant(n - 1, 0.0);
            integrator.UpperBounds = Vector.CreateConstant(n - 1, 1.0);
            integrator.RelativeTolerance = 1e-8;
            integrator.ConvergenceCriterion = ConvergenceCriterion.WithinRelativeTolerance;
            return integrator.Integrate();
        }

        private double EstimateDistributionFunction(Vector<double> x)
        {
            int n = covarianceMatrix.RowCount;

            Func<double, double> phi = NormalDistribution.Standard.DistributionFunction;
            Func<double, double> phiInv = NormalDistribution.Standard.InverseDistributionFunction;

            Matrix<double> scaledFactor;
            double[] limits = GetScaledLimits(x, out scaledFactor);

            // Tolerance grows with dimension: n = 5 gives 5e-5.
            double tolerance = 1e-5 * n;
            const int maxSampleCount = int.MaxValue;

            // set max. samples per increment
            int increment = Math.Min(100000, x.Length * 1000);

            double estimate = 0;
            double error = 1;
            double firstValue = phi(limits[0]);

            // generate the shift multipliers
            double[] shifts = new double[n - 1];
            int prime = 0;
            // Lattice generators are square roots of successive values from IntegerMath.NextPrime,
            // one per integration dimension.
            for (int j = 0; j < shifts.Length; j++)
            {
                prime = IntegerMath.NextPrime(prime);
                shifts[j] = Math.Sqrt(prime);
            }

            int sequenceCount = 12;
            // Each round draws 12 randomly started lattice sequences of sampleCount points; for n
            // = 5, increment = min(100000, 5000) = 5000 and sampleCount = 5000 / 12 = 416.
            int sampleCount = Math.Max(increment / sequenceCount, 1);

            DenseMatrix<double> uniforms = Matrix.Create<double>(n - 1, sampleCount);
            DenseVector<double> conditional = Vector.Create<double>(sampleCount);
            DenseVector<double> products = Vector.Create<double>(sampleCount);
            ExtendedRandom rgen = NumericsConfiguration.DefaultRandomNumberGenerator;

            // loop over all increments
            for (int count = 0; count < maxSampleCount; count += increment)
            {
                double average = 0;
                double squaredError = 0;

                // loop over different sequences
                for (int sequence = 1; sequence <= sequenceCount; sequence++)
                {
                    conditional.SetValue(firstValue);
                    products.SetValue(firstValue);

                    for (int i = 1; i < n; i++)
                    {
                        Vector<double> row = uniforms.GetRow(i - 1);
                        // A fresh random start per row and sequence randomizes the lattice, so the
                        // spread between sequence means estimates the error.
                        double u = rgen.NextDouble();
                        double shift = shifts[i - 1];
                        for (int j = 0; j < row.Length; j++)
                        {
                            u = u + shift;
                            // Adds the shift, keeps the fractional part and folds it with |2t - 1|
                            // into [0, 1]; t = 0.8 becomes 0.6.
                            row.SetValue(Math.Abs(2.0 * (u % 1.0) - 1.0), j);
                        }
                        // Each point is scaled by its sample's current conditional probability and
                        // passed through the inverse of Phi, leaving normals for dimension i-1 in
                        // the row.
                        row.ElementwiseMultiplyInPlace(conditional).MapInPlace(phiInv);
                        conditional.SetValue(limits[i]);
                        // Rows 0..i-1 of uniforms hold normals; the new conditional limit
                        // subtracts their combination with row i of the scaled factor from
                        // limits[i] for all samples at once.
                        conditional.SubtractInPlace(
                            scaledFactor.GetRow(i, 0, i - 1) *
                            uniforms.GetSubmatrix(0, i - 1, 0, uniforms.ColumnCount - 1));
                        conditional.MapInPlace(phi);
                        products.ElementwiseMultiplyInPlace(conditional);
                    }

                    // compute average and error
                    double delta = (products.Mean() - average) / sequence;
                    average += delta;
                    // Recursive variance of the running mean: with two sequence means m1 and m2 it
                    // equals (m2 - m1)²/4, the sample variance of two values divided by 2.
                    squaredError = (sequence - 2) * squaredError / sequence + delta * delta;
                }

                // Three standard errors serve as this round's error bound.
                squaredError = 3.0 * Math.Sqrt(squaredError);
                // Rounds are merged by inverse-variance weighting; the starting error of 1 gives
                // the first round almost full weight, e.g. a round error of 1e-3 gives weight 1/(1
                // + 1e-6).
                double weight = 1.0 / (1.0 + ExtremeMath.Pow(squaredError / error, 2));
                estimate = estimate + weight * (average - estimate);
                error = Math.Sqrt(weight) * squaredError;

                // check if precision satisfied
                if (error < tolerance)
                {
                    // Stops once the combined error is under tolerance; otherwise another round of
                    // increment samples follows.
                    break;
                }
            }
            return estimate;
        }

        #endregion
        #region Public methods

        /// <summary>
        /// Gets an n-dimensional multivariate gaussian distribution with
        /// mean <c>0</c> and Identity covariance.
        /// </summary>
        public static MultivariateNormalDistribution CreateStandard(int order)
        {
            return new MultivariateNormalDistribution(order);
        }

        /// <summary>
        /// Calculates the log probability density at vector <paramref name="x"/>.
        /// </summary>
        /// <param name="x">The x-vector.</param>
        /// <returns></returns>
        public override double LogProbabilityDensityFunction(Vector<double> x)
        {
            Require.ReferenceArgumentNotNull(x, "x");
            CreateFactor();
            var centered = (x - mean).AsDenseVector();

            // Solves F·y = x - mean, with the solution overwriting centered; since F Fᵀ is the
            // covariance, |y|² is the squared Mahalanobis distance, and half of it is subtracted
            // from scale.
            factor.Solve(centered, true);

            return scale - 0.5 * centered.NormSquared();
        }

        /// <summary>
        /// Computes the distribution function for the multivariate normal distribution.
        /// </summary>
        /// <remarks>
        /// <para>For two and three dimensions, the probability is computed
        /// from one-dimensional integrals. For four dimensions, adaptive
        /// multidimensional integration is used. For higher dimensions,
        /// the probability is estimated by randomized quasi-Monte Carlo sampling.
        /// </para>
        /// </remarks>
        public double DistributionFunction(Vector<double> x)
        {
            Require.ReferenceArgumentNotNull(x, "x");

            // One dimension uses the univariate normal, with σ the square root of the single
            // variance.
            if(mean.Length == 1)
            {
                return NormalDistribution.DistributionFunction(
                    x[0],
                    mean[0],
                    Math.Sqrt(covarianceMatrix[0,0]));
            }

            // For a symmetric covariance, upper triangular means diagonal, so the components are
            // independent and the joint probability is the product of the marginals.
            if(covarianceMatrix.IsUpperTriangular)
            {
                return Vector.Create<double>(
                    x.Length,
                    delegate(int i) 
                    {
                        return NormalDistribution.DistributionFunction(
                            x[i],
                            mean[i],
                            Math.Sqrt(covarianceMatrix[i,i]));
                    },
                    ArrayMutability.Immutable
                ).Product();
            }

            // Dimensions 2 and 3 use angular integrals; since 1 returned earlier, only 4 reaches
            // adaptive cubature, and 5 and above use sampling.
            if (mean.Length == 2)
            {
                return BivariateDistributionFunction(x);
            }
            else if (mean.Length == 3)
            {
                return TrivariateDistributionFunction(x);
            }
            else if (mean.Length <= 4)
            {
                return IntegrateDistributionFunction(x);
            }
            else
            {
                return EstimateDistributionFunction(x);
            }
        }

        #endregion
        #region Standard methods

        /// <summary>
        /// Gets the expectation (mean) of this multivariate distribution.
        /// </summary>
        /// <returns></returns>
        public override Vector<double> GetMeans()
        {
            // Returns the reference stored by the constructor.
            return mean;
        }

        /// <summary>
        /// Gets the variance-covariance matrix  of this multivariate distribution.
        /// </summary>
        /// <returns></returns>
        public override Matrix<double> GetVarianceCovarianceMatrix()
        {
            return covarianceMatrix;
        }

        #endregion
    }
}
