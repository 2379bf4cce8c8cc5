using System;
using System.Linq;
using Extreme.Mathematics;
using Extreme.Mathematics.Calculus;
using Extreme.Mathematics.Curves;
using Extreme.Mathematics.Curves.Nonlinear;
using Extreme.Mathematics.EquationSolvers;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.SignalProcessing;
using Extreme.Statistics.Distributions;
using Extreme.Statistics.Tests;

namespace NumericsExample
{
    /// <summary>Runs a handful of the numerics library's jobs on small input of its own and prints the results.</summary>
    static class Program
    {
        static void Main()
        {
            var a = new Complex<double>(1, 2);
            var b = new Complex<double>(3, -1);
            Console.WriteLine($"Complex: (1+2i)*(3-i) = {a * b}, (1+2i)/(3-i) = {a / b}, sqrt(-4) = {Complex<double>.Sqrt(new Complex<double>(-4, 0))}");

            Console.WriteLine($"BigInteger: 2^100 = {BigInteger.Pow(2, 100)}");
            Console.WriteLine($"BigFloat: pi to 200 bits = {BigFloat.GetPi(AccuracyGoal.FromBinaryPrecision(200))}");

            // 4x - 2y + z = 3, -2x + 4y - 2z = 0, x - 2y + 4z = 9 (column-major).
            var m = Matrix.Create(3, 3, new double[] { 4, -2, 1, -2, 4, -2, 1, -2, 4 }, MatrixElementOrder.ColumnMajor);
            Console.WriteLine($"Linear system: x = {m.Solve(Vector.Create(3.0, 0.0, 9.0))}, det = {m.GetDeterminant()}");

            // The second-difference matrix [[2, -1, 0], [-1, 2, -1], [0, -1, 2]]: eigenvalues 2 - sqrt 2, 2, 2 + sqrt 2.
            var s = Matrix.CreateSymmetric<double>(3);
            for (int i = 0; i < 3; i++) { s[i, i] = 2; if (i > 0) s[i, i - 1] = -1; }
            Console.WriteLine($"Eigenvalues of [[2,-1,0],[-1,2,-1],[0,-1,2]]: {s.GetEigenvalueDecomposition().Eigenvalues}");

            // A Gaussian peak: height 2 at x = 5, sigma 1.5 (the curve's width is 2 sigma), offset 0.3, at x = 0..10.
            double[] xs = new double[11], ys = new double[11];
            for (int i = 0; i < xs.Length; i++) { xs[i] = i; ys[i] = 0.3 + 2 * Math.Exp(-(i - 5.0) * (i - 5.0) / (2 * 1.5 * 1.5)); }
            var peak = new GaussianCurve();
            var fitter = new NonlinearCurveFitter { Curve = peak, XValues = Vector.Create(xs), YValues = Vector.Create(ys) };
            fitter.InitialGuess = peak.GetInitialFitParameters(fitter.XValues, fitter.YValues);
            fitter.Fit();
            Console.WriteLine($"Gaussian fit ({fitter.Optimizer.Status}): offset {peak.Offset:F4}, center {peak.Center:F4}, width {peak.Width:F4}, amplitude {peak.Amplitude:F4}");

            Console.WriteLine($"Root of x^3 - 2x - 5 in [2, 3]: {new DekkerBrentSolver(x => x * x * x - 2 * x - 5, 2, 3).Solve():F8}");
            Console.WriteLine($"Integral of 4/(1+x^2) over [0, 1]: {new AdaptiveIntegrator().Integrate(x => 4 / (1 + x * x), 0, 1):R}");
            Console.WriteLine($"Normal(0, 1) quantile at 0.975: {new NormalDistribution(0, 1).InverseDistributionFunction(0.975):R}");

            var test = new OneSampleTTest(Vector.Create(5.1, 4.9, 5.6, 5.8, 6.0, 5.3, 5.5, 4.8), 5.0);
            Console.WriteLine($"One-sample t-test against mean 5: t = {test.Statistic:F4}, p = {test.PValue:F4}, reject at 5 %: {test.Reject(0.05)}");

            // 1 + cos(2 pi 2j/8) on 8 points: the spectrum holds 8 in bin 0 and 4 in bins 2 and 6.
            var signal = new double[8];
            for (int j = 0; j < signal.Length; j++) signal[j] = 1 + Math.Cos(2 * Math.PI * 2 * j / 8);
            var spectrum = Fft<double>.CreateReal(8).ForwardTransform(Vector.Create(signal));
            Console.WriteLine($"FFT of 1 + cos(2 pi 2j/8): |X| = {string.Join(" ", Enumerable.Range(0, 8).Select(k => Complex<double>.Abs(spectrum[k]).ToString("0.###")))}");
        }
    }
}
