using System;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Mathematics.Curves
{
    /// <summary>
	/// Represents a linear combination of a set of basis functions.
	/// </summary>
	[Serializable]
    public partial class LinearCombination : Curve
    {
        [NonSerialized]
        FunctionBasis basis;

        /// <summary>
        /// Passes keepArrayReference straight to Curve, where true means the array is copied.
        /// </summary>
        internal LinearCombination(double[] parameters, bool keepArrayReference)
            : base(parameters, keepArrayReference)
        {
        }

        internal LinearCombination(int functionCount)
            : base(functionCount)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LinearCombination"/> class with
        /// the specified basis and coefficients.
        /// </summary>
        /// <param name="basis">The basis that determine the functions to use in the linear combination.</param>
        /// <param name="coefficients">The coefficients (prefactors) of the basis functions in the linear combination.</param>
        /// <exception cref="ArgumentNullException"><paramref name="basis"/> is null (<see langword="Nothing" /> in Visual Basic) or <paramref name="coefficients"/> is null (<see langword="Nothing" /> in Visual Basic).</exception>
        /// <exception cref="DimensionMismatchException">The length of <paramref name="coefficients"/> is not equal to the length (<see cref="FunctionBasis.Length"/>) of <paramref name="basis"/>.</exception>
        public LinearCombination(FunctionBasis basis, double[] coefficients)
            : base(coefficients, true)
        {
            // By this point the base constructor has already run; a null coefficients array left
            // the parameter storage unset.
            CF.O(basis, "basis");
            CF.O(coefficients, "coefficients");

            // There must be exactly one coefficient per basis function, because ValueAt and
            // SlopeAt pair them by index.
            if (basis.Length != coefficients.Length)
                throw new DimensionMismatchException(
                    DimensionType.Length, "coefficients",
                    DimensionType.Length, "basis");

            this.basis = basis;
        }

        /// <summary>
        /// Returns the curve fitter associated with the curve.
        /// </summary>
        /// <returns>The curve fitter associated with the curve, or <see lang="null" /> (<see langword="Nothing" /> in Visual Basic) if no curve fitter is supported.</returns>
        public override CurveFitter GetCurveFitter()
        {
            var fitter = new LinearCurveFitter();

            fitter.Curve = this;

            return fitter;

        }

        /// <summary>
        /// Returns the value of the curve at the specified position.
        /// </summary>
        /// <param name="x">The position in the <em>x</em> domain.</param>
        /// <returns>The value of the curve at the position <paramref name="x" />.</returns>
        /// <remarks>
        /// Each curve type has its unique implementation of the computation for the value
        /// as a function of the position. For example, a <see cref="Polynomial" /> evaluates
        /// the polynomial and returns the value.
        /// </remarks>
        public override double ValueAt(double x)
        {
            // The basis supplies all of its values at x, and each is weighted by the matching
            // coefficient: f(x) = sum of c[i]*phi_i(x).
            Vector<double> values = basis.ValuesAt(x);
            double sum = 0.0;

            for (int i = 0; i < Parameters.Count; i++)
                sum += values[i] * this[i];

            return sum;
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
            // This needs basis derivatives. A basis that does not override FillDerivatives throws
            // NotSupportedException here.
            Vector<double> values = basis.DerivativesAt(x);
            double result = 0.0;

            for (int i = 0; i < Parameters.Count; i++)
                result += values[i] * this[i];

            return result;
        }

        /// <summary>
        /// Gets or sets the regression coefficients.
        /// </summary>
        /// <param name="index">The index of the coefficient.</param>
        /// <value>The value of the coefficient now.</value>
        [System.Runtime.CompilerServices.IndexerName("Coefficient")]
        public virtual double this[int index]
        {
            get
            {
                return Parameters[index];
            }
            set
            {
                SetParameter(index, value);
            }
        }

        /// <summary>
        /// Gets the function basis that is used to compute the linear combination value.
        /// </summary>
        /// <value>The function basis that is used to compute the linear combination value.</value>
        public virtual FunctionBasis Basis
        {
            get
            {
                return basis;
            }
        }

        /// <summary>
        /// Adds the specified linear combination to this instance.
        /// </summary>
        /// <param name="combination">The linear combination to add.</param>
        /// <returns>A reference to this instance.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="combination"/> is <see langword="null" />.</exception>
        /// <exception cref="System.ArgumentException">The <see cref="Basis"/> property of <paramref name="combination"/> is different from this instance's <see cref="Basis"/>.</exception>
        public LinearCombination Add(LinearCombination combination)
        {
            return Add(1, combination);
        }

        /// <summary>
        /// Subtracts the specified linear combination from this instance.
        /// </summary>
        /// <param name="combination">The linear combination to subtract.</param>
        /// <returns>A reference to this instance.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="combination"/> is <see langword="null" />.</exception>
        /// <exception cref="System.ArgumentException">The <see cref="Basis"/> property of <paramref name="combination"/> is different from this instance's <see cref="Basis"/>.</exception>
        public LinearCombination Subtract(LinearCombination combination)
        {
            return Add(-1, combination);
        }

        /// <summary>
        /// Multiplies the specified linear combination by <paramref name="factor"/> and adds it to this instance.
        /// </summary>
        /// <param name="factor">The factor to use for multiplication.</param>
        /// <param name="combination">The linear combination to add.</param>
        /// <returns>A reference to this instance.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="combination"/> is <see langword="null" />.</exception>
        /// <exception cref="System.ArgumentException">The <see cref="Basis"/> property of <paramref name="combination"/> is different from this instance's <see cref="Basis"/>.</exception>
        public virtual LinearCombination Add(double factor, LinearCombination combination)
        {
            CF.O(combination, "combination");
            // Compared by reference: two separately built bases with the same functions are still
            // rejected.
            if (combination.Basis != basis)
                throw new ArgumentException(Resources.GetString("onlyAddSameBasis"));

            // A factor of 1 skips the multiplication. Both branches change this instance in place.
            if (factor == 1.0)
            {
                for (int i = 0; i < combination.parameters.Length; i++)
                    parameters[i] += combination.parameters[i];
            }
            else
            {
                for (int i = 0; i < combination.parameters.Length; i++)
                    parameters[i] += factor * combination.parameters[i];
            }
            return this;
        }

        /// <summary>
        /// Adds the specified linear combinations and returns the result.
        /// </summary>
        /// <param name="combination1">The left operand.</param>
        /// <param name="combination2">The right operand.</param>
        /// <returns>The sum of <paramref name="combination1"/> and <paramref name="combination2"/>.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="combination1"/> is <see langword="null" /> (<see langword="Nothing" /> in Visual Basic) or <paramref name="combination2"/> is <see langword="null" /> (<see langword="Nothing" /> in Visual Basic).</exception>
        /// <exception cref="System.ArgumentException">The <see cref="Basis"/> property of <paramref name="combination1"/> is different from <paramref name="combination2"/>'s <see cref="Basis"/>.</exception>
        public static LinearCombination Add(LinearCombination combination1, LinearCombination combination2)
        {
            CF.O(combination1, "combination1");
            CF.O(combination2, "combination2");

            // The result is a clone, so combination1 is left unchanged; Clone gives the copy its
            // own parameter array.
            LinearCombination result = (LinearCombination)combination1.Clone();
            result.Add(combination2);

            return result;
        }

        /// <summary>
        /// Subtracts the right operand from the left and returns the result.
        /// </summary>
        /// <param name="combination1">The left operand.</param>
        /// <param name="combination2">The right operand.</param>
        /// <returns>The difference between <paramref name="combination1"/> and <paramref name="combination2"/>.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="combination1"/> is <see langword="null" /> (<see langword="Nothing" /> in Visual Basic) or <paramref name="combination2"/> is <see langword="null" /> (<see langword="Nothing" /> in Visual Basic).</exception>
        /// <exception cref="System.ArgumentException">The <see cref="Basis"/> property of <paramref name="combination1"/> is different from <paramref name="combination2"/>'s <see cref="Basis"/>.</exception>
        public static LinearCombination Subtract(LinearCombination combination1, LinearCombination combination2)
        {
            CF.O(combination1, "combination1");
            CF.O(combination2, "combination2");

            if (combination1.basis != combination2.basis)
                throw new ArgumentException(Resources.GetString("onlyAddSameBasis"));

            LinearCombination result = (LinearCombination)combination1.Clone();
            result.Subtract(combination2);

            return result;
        }

        /// <summary>
        /// Returns the inverse of the specified linear combination.
        /// </summary>
        /// <param name="combination">The linear combination.</param>
        /// <returns>The negative of <paramref name="combination"/>.</returns>
        public static LinearCombination Negate(LinearCombination combination)
        {
            CF.O(combination, "combination");

            LinearCombination result = (LinearCombination)combination.Clone();

            for (int i = 0; i < result.parameters.Length; i++)
                result.parameters[i] = -result.parameters[i];

            return result;
        }

        /// <summary>
        /// Multiplies the right operand by the scalar <paramref name="factor" /> and returns the result.
        /// </summary>
        /// <param name="factor">The factor by which to multiply.</param>
        /// <param name="combination">The linear combination to multiply by the <paramref name="factor"/>.</param>
        /// <returns><paramref name="combination"/> times the <paramref name="factor" />.</returns>
        public static LinearCombination Multiply(double factor, LinearCombination combination)
        {
            CF.O(combination, "combination");

            // A zero factor gives a combination over the same basis using the one-argument
            // constructor, without reading the coefficients.
            if (factor == 0.0)
                return new LinearCombination(combination.basis);

            LinearCombination result = new LinearCombination(combination.basis);
            for (int i = 0; i < combination.parameters.Length; i++)
                result.parameters[i] = factor * combination.parameters[i];

            return result;
        }

        /// <summary>
        /// Returns the quotient of dividing the left operand by the right operand.
        /// </summary>
        /// <param name="combination">The linear combination to divide.</param>
        /// <param name="factor">The factor by which to divide.</param>
        /// <returns>The linear combination <paramref name="combination" /> divided by the factor.</returns>
        /// <exception cref="DivideByZeroException">The <paramref name="factor"/> is zero.</exception>
        public static LinearCombination Divide(LinearCombination combination, double factor)
        {
            // A factor of zero gives 1/0 = infinity in double arithmetic, not a
            // DivideByZeroException; this then goes to Multiply as the factor.
            return Multiply(1 / factor, combination);
        }
    }
}
