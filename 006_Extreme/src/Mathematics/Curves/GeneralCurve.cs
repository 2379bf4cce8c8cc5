using System;
using Extreme.Mathematics.Calculus;
using Extreme.Mathematics.EquationSolvers;

namespace Extreme.Mathematics.Curves
{
    /// <summary>
    /// Represents a curve that is of a general form, defined by a value, a derivative and an integral function.
    /// </summary>
    public class GeneralCurve : Curve
    {
        Func<double, double> valueFunction;
        Func<double, double> derivativeFunction;
        Func<double, double> integralFunction;

        /// <summary>
        /// Initializes a new instance of the <see cref="GeneralCurve"/> class.
        /// </summary>
        /// <param name="valueFunction">The function that computes the value of the curve.</param>
        public GeneralCurve(Func<double, double> valueFunction)
            : base(0)
        {
            this.valueFunction = valueFunction;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GeneralCurve"/> class.
        /// </summary>
        /// <param name="valueFunction">The function that computes the value of the curve.</param>
        /// <param name="derivativeFunction">The function that computes the derivative of the curve.</param>
        public GeneralCurve(Func<double, double> valueFunction,
            Func<double, double> derivativeFunction) : base(0)
        {
            this.valueFunction = valueFunction;
            this.derivativeFunction = derivativeFunction;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GeneralCurve"/> class.
        /// </summary>
        /// <param name="valueFunction">The function that computes the value of the curve.</param>
        /// <param name="derivativeFunction">The function that computes the derivative of the curve.</param>
        /// <param name="integralFunction">The function that computes the integral of the curve.</param>
        public GeneralCurve(Func<double, double> valueFunction,
            Func<double, double> derivativeFunction,
            Func<double, double> integralFunction) : base(0)
        {
            this.valueFunction = valueFunction;
            this.derivativeFunction = derivativeFunction;
            this.integralFunction = integralFunction;
        }

        /// <summary>
        /// Returns the value of the curve at the specified position.
        /// </summary>
        /// <param name="x">The position in the <em>x</em> domain.</param>
        /// <returns>The value of the curve at the position <paramref name="x" />.</returns>
        public override double ValueAt(double x)
        {
            return this.valueFunction(x);
        }

        /// <summary>
        /// Returns the slope, i.e. the value of the first derivative, of the curve at the
        /// specified position.
        /// </summary>
        /// <param name="x">The position in the <em>x</em> domain.</param>
        /// <returns>The value of the derivative of the curve at the position <paramref name="x" />.</returns>
        /// <remarks>
        /// The <see cref="T:Extreme.Mathematics.Curves.Curve" /> class provides a default implementation that uses
        /// finite difference method (<see cref="M:Extreme.Mathematics.FunctionMath.CentralDerivative(Extreme.Mathematics.FunctionInterval,System.Double)" />).
        /// This will be inefficient for curves for which the derivative is known on closed form.
        /// Such curves should provide a more efficient implementation.
        /// </remarks>
        public override double SlopeAt(double x)
        {
            if (this.derivativeFunction == null)
                return FunctionMath.Derivative(this.valueFunction, x);

            return this.derivativeFunction(x);
        }

        /// <summary>
        /// Integrates the curve over the interval specified by its lower and upper bound.
        /// </summary>
        /// <param name="lowerBound">The lower bound of the integration interval.</param>
        /// <param name="upperBound">The upper bound of the integration interval.</param>
        /// <returns>The numerical integral of the curve on the specified interval.</returns>
        public override double Integral(double lowerBound, double upperBound)
        {
            if (this.integralFunction == null)
            {
                AdaptiveIntegrator adaptiveIntegrator = new AdaptiveIntegrator();
                return adaptiveIntegrator.Integrate(this.valueFunction, lowerBound, upperBound);
            }

            return this.integralFunction(upperBound) - this.integralFunction(lowerBound);
        }

        /// <summary>
        /// Gets the first derivative of the curve.
        /// </summary>
        /// <returns>The first derivative of the curve.</returns>
        /// <remarks>
        /// By default, this method returns a general curve (<see cref="T:Extreme.Mathematics.Curves.GeneralCurve" />
        /// instance) that computes the first derivative using the finite difference
        /// method. For curves where the derivative can be computed analytically or more
        /// efficiently, this method should be overridden.
        /// </remarks>
        public override Curve GetDerivative()
        {
            if (this.derivativeFunction == null)
                this.derivativeFunction = FunctionMath.GetNumericalDifferentiator(this.valueFunction);

            return new GeneralCurve(this.derivativeFunction);
        }

        /// <summary>
        /// Returns the real roots of the curve.
        /// </summary>
        /// <returns>The roots of the curve as an array. If the array has no elements (i.e. <c>roots.Length == 0</c>), the curve has no roots.</returns>
        public override double[] FindRoots()
        {
            if (this.derivativeFunction == null)
                this.derivativeFunction = FunctionMath.GetNumericalDifferentiator(this.valueFunction);

            NewtonRaphsonSolver newtonRaphsonSolver = new NewtonRaphsonSolver(this.valueFunction, this.derivativeFunction, 0.0);
            double root = newtonRaphsonSolver.Solve();

            if (newtonRaphsonSolver.Status != AlgorithmStatus.Converged)
                return new double[0];

            return new double[] { root };
        }
    }
}
