using System;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.Curves.Optimization;
using Extreme.Mathematics.Calculus;

namespace Extreme.Mathematics.Curves
{
    /// <summary>
    /// Provides a base class for all curves of the form y = f(x), where x and y are real variables.
    /// </summary>
    /// <remarks>
    /// In addition to being able to evaluate the value at any position <em>x</em>, all curves provide
    /// a way to retrieve a curve fitter that can determine the best-fit parameters for a set of data
    /// points. For simple curves such as a one-variable polynomial,
    /// the curve fitter will probably use an algebraic solution. More complicated curves, such as a
    /// double-Gaussian curve, will have to be computed numerically.
    /// </remarks>
	[Serializable]
	[System.Diagnostics.DebuggerTypeProxy(typeof(CurveDebugView))]
	public abstract class Curve : ICloneable
	{
		/// <summary>
		/// Raw parameter storage. SetParameter and the LinearCombination arithmetic write here
		/// directly, and parameterVector wraps this same array, so both always show the same
		/// values.
		/// </summary>
		internal double[] parameters;
        Vector<double> parameterVector;

        const ArrayMutability DefaultMutability = ArrayMutability.MutableValues;

        /// <summary>
        /// Returns the value of the curve at the specified position.
        /// </summary>
        /// <param name="x">The position in the <em>x</em> domain.</param>
        /// <returns>The value of the curve at the position <paramref name="x"/>.</returns>
        public abstract double ValueAt(double x);

        /// <summary>
        /// When parameters is null the constructor returns before InitializeParameters, so both
        /// parameters and parameterVector stay null and any later access to Parameters or
        /// SetParameter fails.
        /// </summary>
        internal Curve(double[] parameters, bool keepArrayReference)
		{

            if (License.Z())
            {
            }
            if (parameters == null)
                return;

			// Despite its name, a true keepArrayReference makes a copy and a false one stores the
			// caller's array, so later changes by the caller show up in this curve.
			if (keepArrayReference == true)
            {
                parameters = (double[])parameters.Clone();
            }
			InitializeParameters(parameters);
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="Curve"/> class.
        /// </summary>
        /// <param name="parameterCount">The parameter count.</param>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="parameterCount" /> is negative.</exception>
		protected Curve(int parameterCount)
		{

            if (License.Z())
            {
            }
            if (parameterCount < 0)
                throw new ArgumentOutOfRangeException("parameterCount");

			InitializeParameters(new double[parameterCount]);
		}

		/// <summary>
		/// Every constructor and Clone go through here, so that the vector handed out by Parameters
		/// always wraps the current parameters array.
		/// </summary>
		private void InitializeParameters(double[] parameters)
		{
			this.parameters = parameters;
            // The vector is built over this.parameters, not over a copy, so that writes through
            // SetParameter appear in Parameters without any resync.
            this.parameterVector = Vector.Create<double>(this.parameters.Length, WE.Z<double>(this.parameters), ArrayMutability.MutableValues);
            this.parameterVector.Attributes = parameterVector.Attributes.O();
		}

        /// <summary>
        /// Gets the curve parameters.
        /// </summary>
        /// <value>The curve parameters.</value>
        /// <remarks>
        /// <para>
        /// Each curve class has a number of parameters that are intrinsic for its form. For example,
        /// a Gaussian curve of the form <i>y = Ae<sup>-b(x-c)<sup>2</sup></sup></i> has three curve
        /// parameters, <i>A</i>, <i>b</i>, and <i>c</i>.
        /// </para>
        /// <para>
        /// You can access the parameters using the
        /// <see cref="Vector{T}.Item"/> indexer and iterate over them in a <c>foreach</c> loop.
        /// To access and set individual curve parameters, you can also use the <see cref="SetParameter"/> method.
        /// </para>
        /// </remarks>
        public Vector<double> Parameters
        {
            get
            {
                return this.parameterVector;
            }
        }


        /// <summary>
        /// Sets the value of the specified curve parameter.
        /// </summary>
        /// <param name="index">The index of the parameter.</param>
        /// <param name="value">The new value for the parameter.</param>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="index"/> is less than zero or greater than or equal to the number of parameters.</exception>
        /// <remarks>
        /// <para>
        /// Each curve class has a number of parameters that are intrinsic for its form. For example,
        /// a Gaussian curve of the form <i>y = Ae<sup>-b(x-c)<sup>2</sup></sup></i> has three curve
        /// parameters, <i>A</i>, <i>b</i>, and <i>c</i>.
        /// </para>
        /// <para>
        /// You can access the parameters using the
        /// <see cref="VectorBase{T}.Item"/> indexer and iterate over them in a <c>foreach</c> loop.
        /// To access and set individual curve parameters, you can also use the <see cref="SetParameter"/> method.
        /// </para>
        /// </remarks>
		public void SetParameter(int index, double value)
		{
            // The valid range is 0 to Length - 1; the check runs before the notifications, so an
            // out-of-range index never reaches OnParameterChanging.
            CF.O(index, 0, parameters.Length, "index");

			// Order matters: OnParameterChanging sees the old value still stored and may throw to
			// reject the change, leaving the array untouched. OnParameterChanged runs only after
			// the write.
			OnParameterChanging(index, value);
            parameters[index] = value;
			OnParameterChanged(index, value);
		}

		/// <summary>
		/// Notifies the curve that the value of a curve parameter is about to change.
		/// </summary>
		/// <param name="index">The index of the parameter.</param>
		/// <param name="value">The new value for the parameter.</param>
        /// <remarks>
        /// Each time a curve parameter changes, the
        /// <see cref="OnParameterChanging"/> and <see cref="OnParameterChanged"/> methods are called. This
        /// gives the curve a chance to update internal data or verify that a parameter change is legal.
        /// </remarks>
		protected internal virtual void OnParameterChanging(int index, double value)
		{
		}

		/// <summary>
		/// Notifies the curve that the value of a curve parameter has changed.
		/// </summary>
		/// <param name="index">The index of the parameter.</param>
		/// <param name="value">The new value for the parameter.</param>
        /// <remarks>
        /// Each time a curve parameter changes, the
        /// <see cref="OnParameterChanging"/> and <see cref="OnParameterChanged"/> methods are called. This
        /// gives the curve a chance to update internal data or verify that a parameter change is legal.
        /// </remarks>
		protected internal virtual void OnParameterChanged(int index, double value)
		{
		}

        /// <summary>
        /// Returns the slope, i.e. the value of the first derivative, of the curve at the
        /// specified position.
        /// </summary>
        /// <param name="x">The position in the <em>x</em> domain.</param>
        /// <returns>The value of the derivative of the curve at the position <paramref name="x"/>.</returns>
        /// <remarks>
        /// The <see cref="Curve"/> class provides a default implementation that uses
        /// finite difference method (<see cref="M:FunctionMath.CentralDerivative(FunctionInterval,Double)"/>).
        /// This will be inefficient for curves for which the derivative is known on closed form.
        /// Such curves should provide a more efficient implementation.
        /// </remarks>
        public virtual double SlopeAt(double x)
        {
            // Finite-difference default, which costs several ValueAt calls per slope; curves with
            // a closed-form derivative override this.
            return FunctionMath.CentralDerivative(ValueAt, x);
        }

        /// <summary>
        /// Integrates the curve over the interval specified by its lower and upper bound.
        /// </summary>
        /// <param name="lowerBound">The lower bound of the integration interval.</param>
        /// <param name="upperBound">The upper bound of the integration interval.</param>
        /// <returns>The numerical integral of the curve on the specified interval.</returns>
        public virtual double Integral(double lowerBound, double upperBound)
        {
            AdaptiveIntegrator integrator = new AdaptiveIntegrator();
            return integrator.Integrate(ValueAt, lowerBound, upperBound);
        }

        /// <summary>
        /// Returns the real roots of the curve.
        /// </summary>
        /// <returns>The roots of the curve as an array. If the array has no elements (i.e. <c>roots.Length == 0</c>), the curve has no roots.</returns>
		public virtual double[] FindRoots()
		{
			return new double[0];
		}

        /// <summary>
        /// Solves the curve function for the specified value and returns the corresponding x.
        /// </summary>
        /// <param name="y">The value to be solved for.</param>
        /// <param name="x0">The starting point of the solving algorithm. It should be a value presumed to be close to the solution.</param>
        /// <returns>The value <em>x</em> for which <em>f</em>(<em>x</em>) = <paramref name="y" />.</returns>
        public virtual double Solve(double y, double x0)
        {
            // The solver is given SlopeAt, so curves that keep the numerical SlopeAt pay for
            // finite differences at every solver step.
            return FunctionMath.GetEquationSolver(
                ValueAt, SlopeAt, x0).Solve(y);
        }

        /// <summary>
        /// Returns the tangent at the specified position.
        /// </summary>
        /// <param name="x">The position in the <em>x</em> domain where the tangent should be computed.</param>
        /// <returns>A <see cref="Polynomial"/> object representing the tangent.</returns>
        public Polynomial TangentAt(double x)
        {
            // The slope is computed once and used both for the intercept and as the linear
            // coefficient. Example: at x = 2 with value 5 and slope 3, the tangent is -1 + 3x.
            var slope = SlopeAt(x);
            return new Polynomial(
                new[]
                {
                    ValueAt(x) - slope * x,
                    slope
                },
                false, false);
        }

        /// <summary>
        /// Gets the first derivative of the curve.
        /// </summary>
        /// <returns>The first derivative of the curve.</returns>
        /// <remarks>
        /// By default, this method returns a general curve (<see cref="GeneralCurve"/>
        /// instance) that computes the first derivative using the finite difference
        /// method. For curves where the derivative can be computed analytically or more
        /// efficiently, this method should be overridden.
        /// </remarks>
        public virtual Curve GetDerivative()
        {
            return new GeneralCurve(SlopeAt);
        }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        public virtual object Clone()
        {
            // MemberwiseClone would share the parameters array; re-initializing with a copied
            // array keeps the clone's parameters and vector independent of this one.
            var curve = (Curve)MemberwiseClone();
            curve.InitializeParameters((double[])parameters.Clone());
            return curve;
        }

        /// <summary>
        /// Returns the curve fitter associated with the curve.
        /// </summary>
        /// <returns>The curve fitter associated with the curve, or <see lang="null" /> (<see langword="Nothing" /> in Visual Basic) if no curve fitter is supported.</returns>
        /// <remarks>
        /// <para>
        /// Each class that derives from <see cref="Curve" /> can provide a curve fitter
        /// that is able to compute the best-fit coefficients for a set of data points. This method
        /// returns the curve fitter for the curve.
        /// </para>
        /// </remarks>
        public virtual CurveFitter GetCurveFitter()
        {
            return null;
        }

		internal class CurveDebugView
		{
			private Curve curve;

			public CurveDebugView(Curve curve)
			{
				this.curve = curve;
			}

			public Vector<double> Parameters
			{
				get
				{
					return curve.parameterVector;
				}
			}
		}
	}
}
