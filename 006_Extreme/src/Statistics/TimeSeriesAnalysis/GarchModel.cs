namespace Extreme.Statistics.TimeSeriesAnalysis {
    using System;
    using System.Text;
    using Extreme.Statistics.Distributions;
    using Extreme.Mathematics;
    using Extreme.Mathematics.Optimization;
    using Extreme.Mathematics.LinearAlgebra;
    using Extreme.Mathematics.LinearAlgebra.Implementation;
    using Extreme.Collections;
    using Extreme.DataAnalysis;
    using Extreme.DataAnalysis.Models;
    using System.Threading.Tasks;

    /// <summary>
    /// Represents a Generalized Auto-Regressive Conditional Heteroscedasticity (GARCH) model.
    /// </summary>
    public class GarchModel : TimeSeriesModel {
        /// <summary>
        /// Order of the conditional-variance recursion, the number of lagged variances; zero gives
        /// a pure ARCH model.
        /// </summary>
        int p;
        int q;
        bool freeLeading1Coefficient;
       
        private GarchInnovationDistribution innovationDistribution;
        private double studentTDegreesOfFreedom = 10;

        Vector<Parameter> garchParameters;
        Vector<Parameter> archParameters;

        /// <summary>
        /// Padded series length: the observation count plus max(p, q) pre-sample slots, set in
        /// FitCore.
        /// </summary>
        int k;
        int numTerms;
        Array1D<double> u;
        Array1D<double> h;
        /// <summary>
        /// Row t holds the derivatives of h[t] with respect to each coefficient, built recursively
        /// from earlier rows.
        /// </summary>
        Array2D<double> d;
        /// <summary>
        /// Per-observation gradient factor, kept so FitCore can scale the rows of d for the
        /// covariance estimate.
        /// </summary>
        Array1D<double> s;
        Vector<double> conditionalVariances;

        Distributions.ContinuousDistribution distribution = NormalDistribution.Standard;

        /// <summary>
        /// At or above this many degrees of freedom the t likelihood is replaced by the normal one;
        /// it is also the upper bound on the estimated value.
        /// </summary>
        const double InfiniteDegreesOfFreedom = 200;

        /// <summary>
        /// Keeps the degrees of freedom strictly above 2 and the coefficient sum strictly below 1.
        /// </summary>
        const double MinLeadingGarchCoefficient = 0.000002;

        /// <summary>
        /// Initializes a new instance of the <see cref="GarchModel"/> class with the specified ARCH order.
        /// </summary>
        /// <param name="q">The ARCH order.</param>
        public GarchModel(int q) : this(0, q) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="GarchModel"/> class with the specified orders.
        /// </summary>
        /// <param name="p">The GARCH order.</param>
        /// <param name="q">The ARCH order.</param>
        public GarchModel(int p, int q) {
            CF.O(p, 0, "p");
            CF.O(q, 0, "q");
            // A GARCH term with no ARCH term is rejected, because the variance recursion would get
            // no input from past shocks.
            if (p > 0) {
                if (q == 0) {
                    throw new ArgumentException("q must be greater than zero if p is greater than zero.");
                }
            }
            this.p = p;
            this.q = q;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GarchModel"/> class with the specified time series
        /// and ARCH order.
        /// </summary>
        /// <param name="variable">A vector containing the time series.</param>
        /// <param name="q">The ARCH order.</param>
        public GarchModel(Vector<double> variable, int q) : this(0, q) {
            CF.O(variable, "variable");
            Data.Targets.Populate(variable, null);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GarchModel"/> class with the specified time series
        /// and orders.
        /// </summary>
        /// <param name="variable">A vector containing the time series.</param>
        /// <param name="p">The GARCH order.</param>
        /// <param name="q">The ARCH order.</param>
        public GarchModel(Vector<double> variable, int p, int q) : this(p, q) {
            CF.O(variable, "variable");
            Data.Targets.Populate(variable, null);
        }

        /// <summary>
        /// Gets or sets the GARCH order of the model.
        /// </summary>
        public int P {
            get {
                return p;
            }
            set {
                // These setters check only that the value is non-negative, so p > 0 with q == 0
                // can still be reached here.
                CF.O(value, 0, "value");
                p = value;
                // Changing an order changes the parameter count, so any earlier fit must be
                // discarded.
                ResetFit();
            }
        }

        /// <summary>
        /// Gets or sets the ARCH order of the model.
        /// </summary>
        public int Q {
            get {
                return q;
            }
            set {
                CF.O(value, 0, "value");
                q = value;
                ResetFit();
            }
        }

        /// <summary>
        /// Gets or sets the distribution of the innovations.
        /// </summary>
        public GarchInnovationDistribution InnovationDistribution {
            get {
                return innovationDistribution;
            }
            set {
                innovationDistribution = value;
            }
        }

        /// <summary>
        /// Gets or sets the degrees of freedom of the Student's t innovations when they are not estimated.
        /// </summary>
        public double StudentTDegreesOfFreedom {
            get {
                return studentTDegreesOfFreedom;
            }
            set {
                studentTDegreesOfFreedom = value;
            }
        }

        // Likelihood of a normally distributed GARCH(p,q) process.
        // a[0] is the constant term,
        // a[1] through a[q] are the ARCH coefficients
        // a[q + 1] through a[q + p] are the GARCH coefficients.
        private double ComputeLogLikelihood(Vector<double> a) {
            int d = Math.Max(p, q);
            int numObs = k;
            double sumLogH = 0;

            // The first max(p, q) slots are pre-sample padding and have no likelihood term; h at
            // those slots was seeded in FitCore.
            for (int t = d; t < numObs; ++t) {
                // Fill in the next value of the conditional variance
                double ht = a[0];
                for (int i = 1; i <= q; ++i) {
                    ht += a[i] * Elementary.Pow(u[t - i], 2);
                }
                for (int i = 1; i <= p; ++i) {
                    ht += a[q + i] * h[t - i];
                }
                // The log-likelihood is negated so the optimizer can minimize it; ht must stay
                // positive, which the zero lower bounds on the coefficients help ensure.
                sumLogH += Math.Log(ht);
                sumLogH += Elementary.Pow(u[t], 2) / ht;
                h[t] = ht;
            }

            // Adds the constant 0.5*log(2π) for each of the k - d terms. For example, 10 terms add
            // 5*log(2π) ≈ 9.19.
            double result = 0.5 * (numObs - d) * (Math.Log(2) + Math.Log(Math.PI)) + 0.5 * sumLogH;
            return result;
        }

        // Computes both the likelihood and the gradient
        private Vector<double> ComputeLogLikelihoodAndGradient(Vector<double> a, Vector<double> likelihoodGradient) {
            // The gradient accumulates over t, so it must start at zero on each call.
            likelihoodGradient.SetToZero();

            int start = Math.Max(p, q);
            for (int t = start; t < k; ++t) {
                double ht = a[0];
                for (int i = 1; i <= q; ++i) {
                    ht += a[i] * Elementary.Pow(u[t - i], 2);
                }
                for (int i = 1; i <= p; ++i) {
                    ht += a[q + i] * h[t - i];
                }
                h[t] = ht;
                // From here on, h[t] and the rows of d must be filled in the same order as t,
                // since later rows read earlier ones.
                double recipHt = 1 / ht;

                // Fill in the next gradient entries

                // First we do the derivative wrt the constant term. Since the constant c[0] appears in q terms
                // we take that as the first term out of the loop.

                // Common factor:
                double commonGradientFactor = 0.5 * (1 - Elementary.Pow(u[t], 2) * recipHt) * recipHt;
                // Negated likelihood derivative with respect to h[t]: 0.5*(1 - u²/h)/h.
                s[t] = commonGradientFactor;
                // Derivatives of h[t] wrt the coefficients
                double hiPrime = 1;
                for (int i = 1; i <= p; ++i) {
                    // Chain rule through the GARCH lags: dh[t]/dc = 1 + sum of β_i * dh[t-i]/dc.
                    hiPrime += a[q + i] * d[t - i, 0];
                }
                d[t, 0] = hiPrime;
                likelihoodGradient[0] += commonGradientFactor * hiPrime;

                for (int m = 1; m <= q; ++m) {
                    hiPrime = Elementary.Pow(u[t - m], 2);
                    for (int i = 1; i <= p; ++i) {
                        hiPrime += a[q + i] * d[t - i, m];
                    }
                    d[t, m] = hiPrime;
                    likelihoodGradient[m] += commonGradientFactor * hiPrime;
                }

                for (int m = 1; m <= p; ++m) {
                    hiPrime = h[t - m];
                    for (int i = 1; i <= p; ++i) {
                        hiPrime += a[q + i] * d[t - i, q + m];
                    }
                    d[t, q + m] = hiPrime;
                    likelihoodGradient[q + m] += commonGradientFactor * hiPrime;
                }
            }
            return likelihoodGradient;
        }

        // Likelihood of a t-distributed GARCH(p,q) process.
        // a[0] is the constant term,
        // a[1] through a[q] are the ARCH coefficients
        // a[q + 1] through a[q + p] are the GARCH coefficients
        // a[q + p + 1] is the number of degrees of freedom, if it is being estimated.
        // Otherwise there is no such coefficient and the degrees of freedom parameter
        // is stored in the member variable "studentTDegreesOfFreedom".
        private double ComputeTTestLogLikelihood(Vector<double> a) {

            int d = Math.Max(p, q);

            int numTerms = 1 + p + q;

            // When the degrees of freedom are fixed this holds ν itself, even though the name
            // suggests an inverse.
            double invNu = studentTDegreesOfFreedom;
            if (freeLeading1Coefficient) {
                // Compute the number of degrees of freedom from the last coefficient
                invNu = a[numTerms];
            }

            double logL = 0;
            for (int t = d; t < k; ++t) {

                // Fill in the next value of the conditional variance
                double ht = a[0];
                for (int i = 1; i <= q; ++i) {
                    ht += a[i] * Elementary.Pow(u[t - i], 2);
                }
                for (int i = 1; i <= p; ++i) {
                    ht += a[q + i] * h[t - i];
                }

                // If invNu >= 200 then use only the normal distribution part of the student-t distribution
                if (invNu < InfiniteDegreesOfFreedom) {
                    // Negated t log-density kernel: log h + (ν+1)*log(1 + u²/(h(ν-2))). It
                    // requires ν > 2, which the lower bound enforces.
                    logL += Math.Log(ht) + (invNu + 1) * Elementary.Log1PlusX(Elementary.Pow(u[t], 2) / (ht * (invNu - 2)));
                } else {
                    logL += Math.Log(ht) + Elementary.Pow(u[t], 2) / ht;
                }
                h[t] = ht;
            }

            double result = 0.5 * logL;
            if (invNu < InfiniteDegreesOfFreedom) {
                // The normalizing constant is subtracted because the objective is the negated
                // log-likelihood.
                result -= (k - d) * (Special.LogGamma((invNu + 1) / 2) - Special.LogGamma(invNu / 2) - 0.5 * Math.Log(Math.PI * (invNu - 2)));
            } else {
                // In this branch only the normal constant is added to the value already in
                // result.
                result += 0.5 * (k - d) * (Math.Log(2) + Math.Log(Math.PI));
            }

            return result;
        }

        // Computes both the likelihood and the gradient for a t-distributed GARCH process.
        private Vector<double> ComputeTTestLogLikelihoodAndGradient(Vector<double> a, Vector<double> lGradient) {

            Vector<double> gradient = lGradient.SetToZero();
            int start = Math.Max(p, q);
            int numTerms = q + p + 1;
            double invNu = studentTDegreesOfFreedom;
            double dilogL = 0;

            if (freeLeading1Coefficient) {
                // Compute the number of degrees of freedom from the last coefficient
                invNu = a[numTerms];
            }

            for (int t = start; t < k; ++t) {
                double ht = a[0];
                for (int j = 1; j <= q; ++j) {
                    ht += a[j] * Elementary.Pow(u[t - j], 2);
                }
                for (int j = 1; j <= p; ++j) {
                    ht += a[q + j] * h[t - j];
                }
                h[t] = ht;

                // Chain rule terms:
                double x = Elementary.Pow(u[t], 2) / (ht * (invNu - 2));

                // Derivative with respect to the degrees of freedom
                if (freeLeading1Coefficient) {
                    // Per-observation derivative of the kernel with respect to ν; the shared
                    // digamma part is added after the loop.
                    dilogL += Elementary.Log1PlusX(x) - (invNu + 1) * Elementary.Pow(u[t], 2) / ht / ((1 + x) * (invNu - 2) * (invNu - 2));
                }

                double fprime;
                if (invNu < InfiniteDegreesOfFreedom) {
                    // The same 0.5*(1 - u²/h)/h shape as the normal case, with u²/h weighted by
                    // (ν+1)/(ν-2)/(1+x).
                    fprime = 0.5 * (1 - (invNu + 1) * x / (1 + x)) / ht;
                } else {
                    fprime = 0.5 * (1 - Elementary.Pow(u[t], 2) / ht) / ht;
                }

                s[t] = fprime;

                double gt = 1;
                for (int i = 1; i <= p; ++i) {
                    gt += a[q + i] * d[t - i, 0];
                }
                d[t, 0] = gt;
                gradient[0] += fprime * gt;

                // The derivative of the log-likelihood with respect to the i-th ARCH coefficient:
                for (int m = 1; m <= q; ++m) {
                    gt = Elementary.Pow(u[t - m], 2);
                    for (int i = 1; i <= p; ++i) {
                        gt += a[q + i] * d[t - i, m];
                    }
                    d[t, m] = gt;
                    gradient[m] += fprime * gt;
                }

                for (int m = 1; m <= p; ++m) {
                    gt = h[t - m];
                    for (int i = 1; i <= p; ++i) {
                        gt += a[q + i] * d[t - i, q + m];
                    }
                    d[t, q + m] = gt;
                    gradient[q + m] += fprime * gt;
                }
            }
            if (freeLeading1Coefficient) {
                // Constant-term derivative with respect to ν, taken once for each of the k - start
                // observations.
                gradient[numTerms] = 0.5 * (dilogL - (k - start) * (Special.Digamma((invNu + 1) / 2) - Special.Digamma(invNu / 2) - 1 / (invNu - 2)));
            }
            return gradient;
        }


        /// <summary>
        /// Gets the time series probability distribution.
        /// </summary>
        /// <value>The probability distribution.</value>
        new public Distributions.ContinuousDistribution Distribution {
            get {
                return distribution;
            }
        }

        protected override void FitCore(ModelInput input, ParallelOptions options) {

            Vector<double> y = input.Targets.AsVector<double>();

            // Initial estimates of the GARCH parameters using the sample variance
            double uSquaredMean = y.NormSquared() / y.Length;

            // Square root of the sample variance
            double sampleUBar = Math.Sqrt(uSquaredMean);
            
            Vector<double> temp = y.ToDenseVector();
            // The result is the same object as temp, so the squaring below also overwrites these
            // deviations.
            Vector<double> deviations = temp.SubtractInPlace(y.Mean());
            // temp now holds squared deviations, which the starting-value regressions use.
            temp.ElementwiseMultiplyInPlace(temp);
            DenseVector<double> b;
            DenseVector<double> garchCoefficients;

            // Initial estimates of the coefficients...
            double h0;
            double r0;
            // With p > 0, an ARMA fit to the squared series gives the starting values.
            if (p > 0) {
                // ...for GARCH(p, q), p > 0
                ArimaModel.CalibrateArmaModel(Math.Max(p, q), p, temp, temp.AutocorrelationFunction(p + Math.Max(p, q)),
                    out b, out garchCoefficients, out r0, out h0);
            } else {
                // ...for ARCH(q)
                DenseMatrix<double> halfU = Matrix.Create<double>(temp.Length - q, 1 + q);
                halfU.GetColumn(0).SetValue(1);
                // Column i holds temp lagged by i, so row r regresses temp[r+q] on its q
                // predecessors.
                for (int i = 1; i <= q; ++i) {
                    // Drop the last q elements (end) and drop the first elements below the diagonal (start), so a
                    // the i-th row of the matrix is the i-th value of temp (same below and above the diagonal).
                    temp.GetSlice((q - i), halfU.RowCount - 1 + (q - i)).CopyTo(halfU.GetColumn(i));
                }

                // Drop the first q elements of temp
                Vector<double> unSquared = temp.GetSlice(q, temp.Length - 1);

                Vector<double> coef = halfU.LeastSquaresSolve(unSquared);
                Vector<double> prediction = halfU * coef;
                Matrix<double> fit = halfU.UnscaleRowsInPlace(prediction);
                Vector<double> relativeErrors = unSquared.ElementwiseDivideInPlace(prediction).SubtractInPlace(1.0);
                Vector<double> stdErrors = coef.AddInPlace(halfU.LeastSquaresSolve(unSquared));
                // Negative ARCH estimates are clipped to zero to match the lower bounds of the
                // program.
                coef = Vector.Max(0.0, coef);

                r0 = Math.Max(coef[0], 0.000001);
                b = coef.AsDenseVector();
                b[0] = 0;
                double bSum = b.Sum();
                // Scales the ARCH coefficients so their sum is at most 0.95, keeping the start
                // strictly inside the sum constraint.
                if (bSum >= 1) {
                    b.MultiplyInPlace(0.95 / bSum);
                }

                // Stored with a negated sign and a leading 1 to match the ARMA-style b, which the
                // initial guess negates again.
                b.MultiplyInPlace(-1);
                b[0] = 1;
                garchCoefficients = null;
            }

            // Dimensionality: Number of parameters
            numTerms = 1 + p + q;

            // The number of observations
            int n = TimeSeries.Length;
            
            int m = Math.Max(p, q);

            // Observations count (including pre-sample padding)
            k = n + m;

            // Create new, padded timeseries
            u = new double[k];
            for (int i = 0; i < m; ++i) {
                // Pre-sample residuals are set to the root mean square, so their square equals
                // uSquaredMean.
                u[i] = sampleUBar;
            }
            TimeSeries.CopyTo(u.Values, m);

            // Create space for the results.
            h = new double[k];
            s = new double[k];
            d = new Array2D<double>(k, numTerms);

            for (int t = 0; t < m; ++t) {
                h[t] = uSquaredMean;
                // derivatives of the garch(t) term with respect to the coefficients: the pre-sample
                // variance is the fixed mean square, so they stay zero.
            }

            NonlinearProgram program = null;
            switch (innovationDistribution) {
                case GarchInnovationDistribution.Normal:
                    program = new NonlinearProgram(numTerms);
                    program.ObjectiveFunction = ComputeLogLikelihood;
                    program.ObjectiveGradient = ComputeLogLikelihoodAndGradient;
                    break;
                case GarchInnovationDistribution.StudentT:
                    // One extra variable for the estimated degrees of freedom, placed after the
                    // 1+p+q coefficients.
                    program = new NonlinearProgram(numTerms + 1);
                    program.ObjectiveFunction = ComputeTTestLogLikelihood;
                    program.ObjectiveGradient = ComputeTTestLogLikelihoodAndGradient;

                    // Nu: Number of degrees of freedom
                    program.Variables[numTerms].LowerBound = 2.0 + MinLeadingGarchCoefficient;
                    program.Variables[numTerms].UpperBound = InfiniteDegreesOfFreedom;

                    freeLeading1Coefficient = true;
                    break;
                case GarchInnovationDistribution.StudentTWithFixedDegreesOfFreedom:
                    program = new NonlinearProgram(numTerms);
                    program.ObjectiveFunction = ComputeTTestLogLikelihood;
                    program.ObjectiveGradient = ComputeTTestLogLikelihoodAndGradient;
                    freeLeading1Coefficient = false;
                    break;
                default:
                    throw new InvalidOperationException("The specified innovation distribution is invalid.");
            }

            int numberOfHiddenParameters = freeLeading1Coefficient ? 1 : 0;
            Vector<double> initialGuess = Vector.Create<double>(numTerms + numberOfHiddenParameters);

            // Initial guess
            initialGuess[0] = r0;
            for (int i = 0; i < q; ++i) {
                // The ARCH start for lag 1+i is the AR coefficient less the GARCH coefficient at
                // the same lag (α = φ - β), which is there when 1+i <= p.
                initialGuess[1 + i] = -(b[1 + i] + (i < p ? garchCoefficients[1 + i] : 0));
            }
            for (int i = 0; i < p; ++i) {
                initialGuess[1 + i + q] = garchCoefficients[1 + i];
            }

            // If any of the initial estimates is negative, fall back to a more robust guess.
            if (initialGuess.Min() < 0) {
                initialGuess.SetToZero();
                initialGuess[1] = 0.05;
                // When p is 0 this index is q+1 = numTerms, which is the ν slot for StudentT, and
                // 10 replaces it below.
                initialGuess[1 + q] = 0.9;
                initialGuess[0] = y.PopulationVariance() * 0.05;
            }

            // Set the initial guess for the number of degrees of freedom
            if (freeLeading1Coefficient) {
                // Set after the fallback so the ν start always ends up as 10.
                initialGuess[numTerms] = 10;
            }

            // The coefficients are all positive and less than 1
            for (int i = 0; i < numTerms; ++i) {
                program.Variables[i].LowerBound = 0;
                program.Variables[i].UpperBound = 1;
            }

            // The sum of the ARCH and GARCH coefficients must be less than 1
            Vector<double> nextVarCoefficients = Vector.Create<double>(program.Variables.Count, NextVarianceCoefficients,
                ArrayMutability.Immutable);
            LinearConstraint hasGarchVariance = program.AddLinearConstraint("Sum", nextVarCoefficients, 0.0,
                1 - MinLeadingGarchCoefficient);

            program.InitialGuess = initialGuess;
            DenseVector<double> results = program.Solve();
            LogLikelihood = -program.OptimalValue;

            DenseVector<double> residuals =
                Vector.Create<double>(TimeSeries.Length, u.From(m), ArrayMutability.Immutable);
            residuals.Index = TimeSeries.Index;
            Residuals = residuals;
            Predictions = TimeSeries - residuals;

            // Backfitted conditional variances:
            conditionalVariances = Vector.Create<double>(residuals.Length, h.From(m), ArrayMutability.Immutable);

            // Asymptotic covariance matrix
            SymmetricMatrix<double> a;

            // subtract m first entries
            LinearAlgebraOperations<double> laOps = CoreImplementations<double>.LinearAlgebra;
            for (int t = m; t < k; ++t) {
                // Scales each row of d by s[t], so the rank update below sums s²·ggᵀ outer
                // products.
                laOps.MultiplyInPlace(numTerms, s[t], d.Row(t));
            }
            a = Matrix.CreateSymmetric<double>(numTerms + numberOfHiddenParameters);
            laOps.SymmetricRankUpdate(MatrixTriangle.Upper, TransposeOperation.Transpose, numTerms, k - m, 1, d.From(m, 0), 1,
                a.Storage);
            if (freeLeading1Coefficient) {
                // ν gets a unit diagonal entry so the matrix stays invertible; its variance is not
                // estimated from data.
                a.Storage.Values[a.Storage.GetIndex(numTerms, numTerms)] = 1;
            }
            a.GetInverse(true);

            Index<string> index = Index.Create(WE.O<string>(numTerms + numberOfHiddenParameters,
                ParameterLabel));
            results.Index = a.ColumnIndex = a.RowIndex = index;
            ParameterVector v = new ParameterVector(results, a, NormalDistribution.Standard);
            Parameters = v;

            archParameters = v.GetSlice(1, q, 1, Intent.ReadOnlyView);
            garchParameters = v.GetSlice(q + 1, q + p, 1, Intent.ReadOnlyView);

            // No longer need these
            h = Array1D<double>.Empty;
            d = Array2D<double>.Empty;
            s = Array1D<double>.Empty;
        }

        /// <summary>
        /// Gets the GARCH parameters.
        /// </summary>
        public Vector<Parameter> GarchParameters {
            get {
                FitIfNot();
                return garchParameters;
            }
        }

        /// <summary>
        /// Gets the ARCH parameters.
        /// </summary>
        public Vector<Parameter> ArchParameters {
            get {
                FitIfNot();
                return archParameters;
            }
        }

        /// <summary>
        /// Gets the GARCH constant.
        /// </summary>
        public Parameter Constant {
            get {
                FitIfNot();
                return Parameters[0];
            }
        }

        /// <summary>
        /// Gets the conditional variances.
        /// </summary>
        public Vector<double> ConditionalVariances {
            get {
                FitIfNot();
                return conditionalVariances;
            }
        }

        /// <summary>
        /// Forecasts the time series for the specified number of steps into the future.
        /// </summary>
        /// <param name="steps">The number of time points into the future to forecast.</param>
        /// <returns>A vector of the forecasted variable values.</returns>
        public override Vector<double> Forecast(int steps) {
            return Forecast(steps, null, null);
        }

        /// <summary>
        /// Forecasts the variable for the the specified number of steps into the future.
        /// </summary>
        /// <param name="steps">The number of time points into the future to forecast.</param>
        /// <param name="responses">Vector of the pre-sample deviations.</param>
        /// <param name="variances">Vector of the pre-sample variances.</param>
        /// <returns>A vector of the forecasted variable values.</returns>
        public Vector<double> Forecast(int steps, Vector<double> responses, Vector<double> variances) {
            FitIfNot();
            int numPresampleObs = Math.Max(p, q);
            int numTotalObs = numPresampleObs + steps;
            double unconditionalVariance = ParameterValues[0] / (1 - ParameterValues.GetSlice(1, numTerms - 1).Sum());

            Vector<double> pvec1 = Vector.Create<double>(numTotalObs);
            Vector<double> pvec2 = Vector.Create<double>(numTotalObs);

            // Set pre-sample value of u
            if (responses == null) {
                // Unconditional standard deviation sqrt(ω/(1 - Σα - Σβ)). For example, ω=0.1 with
                // a sum of 0.9 gives v=1.
                double v = Math.Sqrt(unconditionalVariance);

                for (int t = 1; t <= q; ++t) {
                    pvec1[numPresampleObs - t] = v;
                }
            } else {
                // Only the last q responses are used; earlier ones only feed the variance backcast
                // below.
                if (responses.Length < q)
                    throw new InsufficientDataException("The number of pre-sample responses is less than q.", q,
                        responses.Length);
                for (int t = 1; t <= q; ++t) {
                    pvec1[numPresampleObs - t] = responses[responses.Length - t];
                }
            }

            if (variances == null) {
                if (responses == null) {
                    double v = unconditionalVariance;
                    for (int t = 0; t < numPresampleObs; ++t) {
                        pvec2[t] = v;
                    }
                } else {
                    DenseVector<double> tempPVec1 =
                        Vector.Create<double>(numPresampleObs + responses.Length);
                    DenseVector<double> tempPVec2 =
                        Vector.Create<double>(numPresampleObs + responses.Length);
                    responses.CopyTo(tempPVec1, numPresampleObs);

                    double uSquaredMean = responses.NormSquared() / responses.Length;
                    for (int t = 0; t < numPresampleObs; ++t) {
                        tempPVec1[t] = Math.Sqrt(uSquaredMean);
                        tempPVec2[t] = uSquaredMean;
                    }
                    // Runs the fitted recursion over the supplied responses to backcast the
                    // pre-sample variances.
                    for (int t = numPresampleObs; t < (numPresampleObs + responses.Length); ++t) {
                        double u = ParameterValues[0];
                        for (int i = 1; i <= q; ++i) {
                            u += ParameterValues[i] * Elementary.Pow(tempPVec1[t - i], 2);
                        }
                        for (int i = 1; i <= p; ++i) {
                            u += ParameterValues[q + i] * tempPVec2[t - i];
                        }
                        tempPVec2[t] = u;
                    }
                    for (int t = 0; t < numPresampleObs; ++t) {
                        // This reads the last numPresampleObs backcast variances.
                        pvec2[t] = tempPVec2[responses.Length + t];
                    }
                }
            } else {
                // The check requires p values, the number the copy below reads.
                if (variances.Length < p)
                    throw new InsufficientDataException("The number of pre-sample variances is less than p.",
                        p, variances.Length);
                for (int t = 0; t < numPresampleObs - p; ++t) {
                    pvec2[t] = 1;
                }
                for (int t = 1; t <= p; ++t) {
                    pvec2[numPresampleObs - t] = variances[variances.Length - t];
                }
            }
            for (int t = 0; t < numPresampleObs; ++t) {
                // From here on pvec1 holds squared shocks; forecasts use E[u²] = h, which is why
                // pvec1[t] = w.
                pvec1[t] *= pvec1[t];
            }
            for (int t = numPresampleObs; t < numTotalObs; ++t) {
                double w = ParameterValues[0];
                for (int i = 1; i <= q; ++i) {
                    w += ParameterValues[i] * pvec1[t - i];
                }
                for (int i = 1; i <= p; ++i) {
                    w += ParameterValues[i + q] * pvec2[t - i];
                }
                pvec2[t] = w;
                pvec1[t] = w;
            }
            return pvec2.GetSlice(numPresampleObs, pvec2.Length - 1);
        }

        /// <summary>
        /// Returns a summary of the object.
        /// </summary>
        /// <remarks>
        /// The format of the summary is controlled by a <see cref="SummaryOptions"/> object.
        /// </remarks>
        /// <param name="options">An object that specifies options for formatting the summary.</param>
        /// <returns>A string containing the summary.</returns>
        public override string Summarize(SummaryOptions options) {
            StringBuilder buf = new StringBuilder();
            SummarizeHeader(buf);
            if (Fitted) {
                StringBuilder builder = buf.AppendFormat("Log-likelihood: {0,12:F4}\n", LogLikelihood);
                buf.AppendFormat("AIC:            {0,12:F2}        BIC:            {1,12:F2}\n", 
                GetAkaikeInformationCriterion(), GetBayesianInformationCriterion());
                SummarizePredictions(buf);
                SummarizeParameters(buf, Parameters);
            }
            return buf.ToString();
        }

        private double NextVarianceCoefficients(int pos) {
            // Only the ARCH and GARCH coefficients enter the stationarity sum; the constant and ν
            // get 0.
            if (pos <= 0 || pos >= numTerms) {
                return 0;
            }
            return 1;
        }

        private string ParameterLabel(int pos) {
            // Position 0 is labelled α0, the constant.
            if (pos <= q) {
                return "α" + pos.ToString();
            }
            if (pos < numTerms) {
                return "β" + (pos - q).ToString();
            }
            return "DoF";
        }
    }
}
