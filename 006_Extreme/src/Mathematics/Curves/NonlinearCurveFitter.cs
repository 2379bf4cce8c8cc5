using System;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.Optimization;

namespace Extreme.Mathematics.Curves
{
    /// <summary>
    /// Fits a <see cref="NonlinearCurve"/> to data by weighted nonlinear least squares.
    /// </summary>
    public class NonlinearCurveFitter : CurveFitter
    {
        NonlinearCurve curve;
        // Both methods run the optimizer's Levenberg–Marquardt iteration, which keeps the parameters within the bounds.
        readonly NonlinearCurveFittingMethod method;
        readonly LeastSquaresOptimizer optimizer = new LeastSquaresOptimizer();

        /// <summary>Initializes a fitter that uses the Levenberg–Marquardt method.</summary>
        public NonlinearCurveFitter() : this(NonlinearCurveFittingMethod.LevenbergMarquardt) { }

        /// <summary>Initializes a fitter that uses the specified method.</summary>
        public NonlinearCurveFitter(NonlinearCurveFittingMethod method)
        {
            this.method = method;
        }

        /// <inheritdoc/>
        public override Curve Curve
        {
            get { return curve; }
            set { curve = (NonlinearCurve)value; }
        }

        /// <summary>Gets the optimizer that minimizes the sum of squares.</summary>
        public LeastSquaresOptimizer Optimizer { get { return optimizer; } }

        /// <summary>Gets or sets the lower bounds of the curve parameters, or null for none.</summary>
        public Vector<double> LowerBounds
        {
            get { return optimizer.LowerBounds; }
            set { optimizer.LowerBounds = value; }
        }

        /// <summary>Gets or sets the upper bounds of the curve parameters, or null for none.</summary>
        public Vector<double> UpperBounds
        {
            get { return optimizer.UpperBounds; }
            set { optimizer.UpperBounds = value; }
        }

        void SetParameters(double[] p)
        {
            for (int i = 0; i < p.Length; i++)
                if (curve.parameters[i] != p[i]) curve.SetParameter(i, p[i]);
        }

        /// <inheritdoc/>
        protected override Curve ComputeFit(ref DenseVector<double> solution,
            ref SymmetricMatrix<double> varianceCovarianceMatrix, ref double standardError)
        {
            Vector<double> x = XValues, y = YValues, w = WeightVector;
            int m = x.Length, n = curve.Parameters.Count;
            double[] sw = new double[m];
            for (int i = 0; i < m; i++) sw[i] = Math.Sqrt(w[i]);
            var derivatives = Vector.Create<double>(n);

            optimizer.ResidualCount = m;
            optimizer.ResidualFunction = (p, r) =>
            {
                SetParameters(p);
                for (int i = 0; i < m; i++) r[i] = sw[i] * (curve.ValueAt(x[i]) - y[i]);
            };
            optimizer.JacobianFunction = (p, J) =>
            {
                SetParameters(p);
                for (int i = 0; i < m; i++)
                {
                    curve.FillPartialDerivatives(x[i], derivatives);
                    for (int k = 0; k < n; k++) J[i, k] = sw[i] * derivatives[k];
                }
            };
            optimizer.FindMinimum(InitialGuess ?? optimizer.InitialGuess ?? curve.Parameters.ToDenseVector());
            double[] best = optimizer.Result.ToArray();
            SetParameters(best);

            var residuals = Residuals;
            for (int i = 0; i < m; i++) residuals[i] = y[i] - curve.ValueAt(x[i]);
            standardError = m > n ? Math.Sqrt(optimizer.MinimumValue / (m - n)) : 0.0;
            solution = Vector.Create<double>(best);

            // Variance-covariance matrix s²(J'WJ)⁻¹ at the solution.
            double[,] J = new double[m, n];
            optimizer.JacobianFunction(best, J);
            double[,] A = new double[n, n];
            for (int i = 0; i < n; i++)
                for (int j = 0; j <= i; j++)
                {
                    double a = 0;
                    for (int k = 0; k < m; k++) a += J[k, i] * J[k, j];
                    A[i, j] = A[j, i] = a;
                }
            varianceCovarianceMatrix = new SymmetricMatrix<double>(n);
            double s2 = standardError * standardError;
            for (int j = 0; j < n; j++)
            {
                double[] e = new double[n];
                e[j] = 1;
                double[,] C = (double[,])A.Clone();
                bool ok = LeastSquaresOptimizer.CholeskySolve(C, e);
                for (int i = 0; i < n; i++)
                    varianceCovarianceMatrix[i, j] = ok ? s2 * e[i] : double.NaN;
            }
            return curve;
        }

        double Bandwidth(double x, double confidenceLevel, double extra)
        {
            var c = GetVarianceCovarianceMatrix();
            int n = curve.Parameters.Count;
            var g = Vector.Create<double>(n);
            curve.FillPartialDerivatives(x, g);
            double v = extra;
            for (int i = 0; i < n; i++)
                for (int j = 0; j < n; j++) v += g[i] * c[i, j] * g[j];
            double t = Special.StudentsTInverseCDF((1 + confidenceLevel) / 2, XValues.Length - n);
            return t * Math.Sqrt(v);
        }

        /// <inheritdoc/>
        public override double GetConfidenceBandwidth(double x, double confidenceLevel)
        {
            return Bandwidth(x, confidenceLevel, 0.0);
        }

        /// <inheritdoc/>
        public override double GetPredictionBandwidth(double x, double confidenceLevel)
        {
            return Bandwidth(x, confidenceLevel, StandardError * StandardError);
        }
    }
}
