using System;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Mathematics.Curves
{
    /// <summary>
    /// Base class for curves whose parameters enter nonlinearly; fitted by <see cref="NonlinearCurveFitter"/>.
    /// </summary>
    [Serializable]
    public abstract class NonlinearCurve : Curve
    {
        /// <summary>Initializes a curve with the given number of parameters.</summary>
        protected NonlinearCurve(int parameterCount) : base(parameterCount) { }

        /// <summary>
        /// Fills <paramref name="derivatives"/> with the partial derivatives of the curve at <paramref name="x"/>
        /// with respect to its parameters. The default uses central differences.
        /// </summary>
        public virtual void FillPartialDerivatives(double x, DenseVector<double> derivatives)
        {
            Check.ArgumentNotNull(derivatives, "derivatives");
            for (int k = 0; k < parameters.Length; k++)
            {
                double p = parameters[k];
                double h = 6.0554544523933395e-06 * Math.Max(1.0, Math.Abs(p));
                parameters[k] = p + h;
                double up = ValueAt(x);
                parameters[k] = p - h;
                double down = ValueAt(x);
                parameters[k] = p;
                derivatives[k] = (up - down) / (2 * h);
            }
        }

        /// <summary>
        /// Returns initial values for fitting the curve to the data; by default the current parameters.
        /// </summary>
        public virtual Vector<double> GetInitialFitParameters(Vector<double> xValues, Vector<double> yValues)
        {
            return Vector.Create<double>((double[])parameters.Clone());
        }

        /// <inheritdoc/>
        public override CurveFitter GetCurveFitter()
        {
            return new NonlinearCurveFitter { Curve = this };
        }
    }
}
