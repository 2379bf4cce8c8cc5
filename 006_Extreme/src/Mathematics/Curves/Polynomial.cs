using System;
using Extreme.Mathematics.LinearAlgebra;
using System.Collections.Generic;
using NComplex = System.Numerics.Complex;

namespace Extreme.Mathematics.Curves
{
    /// <summary>
    /// Base class for polynomials in some basis. The degree may be lower than the capacity
    /// (<see cref="Curve.Parameters"/> count minus one): trailing coefficients beyond it are zero.
    /// </summary>
    [Serializable]
    public abstract class PolynomialBase : LinearCombination
    {
        int degree;

        protected PolynomialBase(int parameterCount) : base(parameterCount) { degree = parameterCount - 1; }

        internal PolynomialBase(double[] parameters, bool clone) : base(parameters, clone) { degree = parameters.Length - 1; }

        /// <summary>Gets the degree.</summary>
        public int Degree { get { return degree; } }

        /// <inheritdoc/>
        protected internal override void OnParameterChanged(int index, double value)
        {
            if (index > degree && value != 0) degree = index;
        }

        /// <summary>Lowers the degree past trailing zero coefficients.</summary>
        public void Reduce() { Reduce(0.0); }

        /// <summary>Lowers the degree past trailing coefficients whose magnitude is at most <paramref name="tolerance"/>.</summary>
        public void Reduce(double tolerance)
        {
            degree = parameters.Length - 1;
            while (degree > 0 && Math.Abs(parameters[degree]) <= tolerance) degree--;
        }
    }

    /// <summary>Represents a polynomial a0 + a1 x + ... + an x^n.</summary>
    [Serializable]
    public class Polynomial : PolynomialBase
    {
        /// <summary>Initializes a zero polynomial of the given degree.</summary>
        public Polynomial(int degree) : base(degree + 1) { }

        /// <summary>Initializes a polynomial with the coefficients, lowest order first.</summary>
        public Polynomial(IList<double> coefficients) : base(ToArray(coefficients), false) { }

        /// <summary>Initializes a polynomial with the coefficients, lowest order first.</summary>
        public Polynomial(Mathematics.Vector<double> coefficients, bool reduce = false) : this(coefficients.ToArray(), false, reduce) { }

        /// <summary>Initializes a polynomial with the coefficients, lowest order first.</summary>
        /// <param name="coefficients">The coefficients.</param>
        /// <param name="clone">Whether the polynomial stores a copy of <paramref name="coefficients"/> rather than the array itself.</param>
        /// <param name="reduce">Whether trailing zero coefficients lower the degree.</param>
        public Polynomial(double[] coefficients, bool clone, bool reduce)
            : base(coefficients, clone)
        {
            if (reduce) Reduce();
        }

        static double[] ToArray(IList<double> coefficients)
        {
            Check.ArgumentNotNull(coefficients, "coefficients");
            var a = new double[coefficients.Count];
            coefficients.CopyTo(a, 0);
            return a;
        }

        /// <summary>Evaluates the polynomial with coefficients <paramref name="coefficients"/> at <paramref name="x"/>.</summary>
        internal static double Z(double[] coefficients, double x)
        {
            double r = 0;
            for (int i = coefficients.Length - 1; i >= 0; i--) r = r * x + coefficients[i];
            return r;
        }

        /// <inheritdoc/>
        public override FunctionBasis Basis { get { return new PolynomialBasis(parameters.Length - 1); } }

        /// <inheritdoc/>
        public override double ValueAt(double x)
        {
            double r = 0;
            for (int i = Degree; i >= 0; i--) r = r * x + parameters[i];
            return r;
        }

        /// <inheritdoc/>
        public override double SlopeAt(double x)
        {
            double r = 0;
            for (int i = Degree; i >= 1; i--) r = r * x + i * parameters[i];
            return r;
        }

        /// <inheritdoc/>
        public override double Integral(double lowerBound, double upperBound)
        {
            double a = 0, b = 0;
            for (int i = Degree; i >= 0; i--)
            {
                a = a * lowerBound + parameters[i] / (i + 1);
                b = b * upperBound + parameters[i] / (i + 1);
            }
            return b * upperBound - a * lowerBound;
        }

        /// <inheritdoc/>
        public override Curve GetDerivative()
        {
            var d = new double[Math.Max(1, Degree)];
            for (int i = 1; i <= Degree; i++) d[i - 1] = i * parameters[i];
            return new Polynomial(d, false, false);
        }

        /// <summary>Returns the real roots in increasing order.</summary>
        public override double[] FindRoots()
        {
            int n = Degree;
            while (n > 0 && parameters[n] == 0) n--;
            int zeros = 0;
            while (zeros < n && parameters[zeros] == 0) zeros++;
            var roots = new List<double>();
            if (zeros > 0) roots.Add(0.0);
            int m = n - zeros;
            double[] c = new double[m + 1];
            for (int i = 0; i <= m; i++) c[i] = parameters[i + zeros] / parameters[n];
            if (m == 1) roots.Add(-c[0]);
            else if (m == 2)
            {
                double disc = c[1] * c[1] - 4 * c[0];
                if (disc >= 0)
                {
                    double q = -0.5 * (c[1] + (c[1] >= 0 ? 1 : -1) * Math.Sqrt(disc));
                    roots.Add(q);
                    if (q != 0) roots.Add(c[0] / q);
                }
            }
            else if (m > 2)
            {
                // Aberth-Ehrlich iteration for all complex roots; the real ones are polished by Newton's method.
                double radius = 0;
                for (int i = 0; i < m; i++) radius = Math.Max(radius, Math.Abs(c[i]));
                radius = 1 + radius;
                var z = new NComplex[m];
                for (int i = 0; i < m; i++) z[i] = NComplex.FromPolarCoordinates(radius * 0.5, 2 * Math.PI * i / m + 0.4);
                for (int iter = 0; iter < 500; iter++)
                {
                    double change = 0;
                    for (int i = 0; i < m; i++)
                    {
                        NComplex p = 1, dp = 0;
                        for (int k = m - 1; k >= 0; k--) { dp = dp * z[i] + p; p = p * z[i] + c[k]; }
                        if (p == NComplex.Zero) continue;
                        NComplex ratio = p / dp, sum = 0;
                        for (int j = 0; j < m; j++) if (j != i) sum += 1.0 / (z[i] - z[j]);
                        NComplex w = ratio / (1.0 - ratio * sum);
                        z[i] -= w;
                        change = Math.Max(change, w.Magnitude / Math.Max(1.0, z[i].Magnitude));
                    }
                    if (change < 1e-15) break;
                }
                foreach (var root in z)
                {
                    if (Math.Abs(root.Imaginary) > 1e-7 * Math.Max(1.0, root.Magnitude)) continue;
                    double x = root.Real;
                    for (int k = 0; k < 3; k++)
                    {
                        double p = 1, dp = 0;
                        for (int j = m - 1; j >= 0; j--) { dp = dp * x + p; p = p * x + c[j]; }
                        if (dp == 0) break;
                        x -= p / dp;
                    }
                    roots.Add(x);
                }
            }
            roots.Sort();
            return roots.ToArray();
        }
    }

    /// <summary>The monomials 1, x, ..., x^degree.</summary>
    internal sealed class PolynomialBasis : FunctionBasis
    {
        public PolynomialBasis(int degree) : base(degree + 1) { }

        public override void FillValues(double x, DenseVector<double> values)
        {
            double t = 1;
            for (int i = 0; i < Length; i++) { values[i] = t; t *= x; }
        }

        public override void FillDerivatives(double x, DenseVector<double> derivatives)
        {
            double t = 1;
            derivatives[0] = 0;
            for (int i = 1; i < Length; i++) { derivatives[i] = i * t; t *= x; }
        }

        public override LinearCombination GetFunction(double[] coefficients)
        {
            return new Polynomial(coefficients, false, false);
        }
    }
}
