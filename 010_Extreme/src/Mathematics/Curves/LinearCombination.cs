using System;

namespace Extreme.Mathematics.Curves
{
    /// <summary>
    /// Represents a linear combination of the basis functions of
    /// a corresponding <see cref="FunctionBasis"/> object.
    /// </summary>
    [Serializable]
    public class LinearCombination : Curve
    {
        /// <summary>
        /// The basis is not serialized, so after deserialization it is null, and ValueAt, SlopeAt
        /// and Add with a basis check will not work until it is set again.
        /// </summary>
        [NonSerialized]
        private FunctionBasis basis;

        internal LinearCombination(double[] parameters, bool clone) : base(parameters, clone) { }
        internal LinearCombination(int numberOfParameters) : base(numberOfParameters) { }

        /// <summary>
        /// Initializes a LinearCombination object.
        /// </summary>
        /// <param name="basis">The basis of the function space to which
        /// this linear combination belongs.</param>
        public LinearCombination(FunctionBasis basis)
            : base(basis == null ? 0 : basis.Length)
        {
            if (basis == null)
            {
                throw new ArgumentNullException("basis");
            }

            this.basis = basis;
        }

        /// <summary>
        /// Initializes a LinearCombination object.
        /// </summary>
        /// <param name="basis">The basis of the function space to which
        /// this linear combination belongs.</param>
        /// <param name="coefficients">The coefficients of the basis
        /// functions used in this linear combination.</param>
        /// <exception cref="ArgumentNullException">
        /// One or more arguments are <see langword="null"/>. 
        /// </exception>
        /// <exception cref="DimensionMismatchException">
        /// <para>
        /// The number of parameters does not match the number of
        /// basis functions of <paramref name="basis"/>.
        /// </para>
        /// </exception>
        public LinearCombination(FunctionBasis basis, double[] coefficients)
            : base(coefficients, true)
        {
            if (basis == null)
            {
                throw new ArgumentNullException("basis");
            }
            if (coefficients == null)
            {
                throw new ArgumentNullException("coefficients");
            }
            if (basis.Length != coefficients.Length)
            {
                throw new DimensionMismatchException(DimensionType.Length, "coefficients",
                    DimensionType.Length, "basis");
            }

            this.basis = basis;
        }

        /// <summary>
        /// Returns a curve fitter for this type of curve.
        /// </summary>
        public override CurveFitter GetCurveFitter()
        {
            LinearCurveFitter fitter = new LinearCurveFitter();
            fitter.Curve = this;

            return fitter;
        }

        /// <summary>
        /// Returns the value of the function at a given point.
        /// </summary>
        /// <param name="x">The point for which to evaluate the
        /// function.</param>
        public override double ValueAt(double x)
        {
            // The value is the sum of c_i times f_i(x). For example, coefficients (2, 3) with
            // basis values (1, 4) give 2*1 + 3*4 = 14.
            var basisValues = this.basis.ValuesAt(x);
            double value = 0.0;
            for (int i = 0; i < this.Parameters.Count; i++)
            {
                value += basisValues[i] * this[i];
            }

            return value;
        }


        /// <summary>
        /// Returns the slope of the function at a given point.
        /// </summary>
        /// <param name="x">The point for which to evaluate the
        /// function's slope.</param>
        public override double SlopeAt(double x)
        {
            // The slope uses the same coefficients applied to the basis derivatives, because
            // differentiation is linear. This fails if the basis does not override
            // FillDerivatives.
            var basisValues = this.basis.DerivativesAt(x);
            double value = 0.0;
            for (int i = 0; i < this.Parameters.Count; i++)
            {
                value += basisValues[i] * this[i];
            }

            return value;
        }

        /// <summary>
        /// Gets or sets the coefficient for the basis function with the
        /// given index.
        /// </summary>
        /// <param name="index">The index of the basis function.</param>
        /// <exception cref="IndexOutOfRangeException">
        /// The given index is negative or greater than or equal to the number of
        /// basis functions.
        /// </exception>
        [System.Runtime.CompilerServices.IndexerName("Coefficient")]
        public virtual double this[int index]
        {
            get { return this.Parameters[index]; }
            set { this.SetParameter(index, value); }
        }


        /// <summary>
        /// Returns the basis of the function space to which this
        /// linear combination belongs.
        /// </summary>
        public virtual FunctionBasis Basis
        {
            get { return this.basis; }
        }


        /// <summary>
        /// Adds the given linear combination to this linear combination
        /// </summary>
        /// <param name="combination">The linear combination to add.</param>
        public LinearCombination Add(LinearCombination combination)
        {
            return this.Add(1.0, combination);
        }


        /// <summary>
        /// Subtracts the given linear combination from this linear combination.
        /// </summary>
        /// <param name="combination">The linear combination to subtract.</param>
        /// <exception cref="ArgumentNullException">
        /// The argument is <see langword="null"/>.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// Both linear combinations must belong to the same
        /// <see cref="FunctionBasis"/>.
        /// </exception>
        public LinearCombination Subtract(LinearCombination combination)
        {
            return this.Add(-1.0, combination);
        }

        
        /// <summary>
        /// Adds a scaled version of the given linear combination to this
        /// linear combination.
        /// </summary>
        /// <param name="factor">The value by which to multiply the input
        /// combination before adding.</param>
        /// <param name="combination">The linear combination to add.</param>
        /// <exception cref="ArgumentNullException">
        /// The argument is <see langword="null"/>.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// Both linear combinations must belong to the same
        /// <see cref="FunctionBasis"/>.
        /// </exception>
        public virtual LinearCombination Add(double factor, LinearCombination combination)
        {
            if (combination == null)
            {
                throw new ArgumentNullException("combination");
            }
            // Two combinations are compared by basis reference, not by contents, so two equal but
            // separate basis objects are not treated as the same basis. Combinations that keep no
            // basis reference, such as polynomials, must have the same type and length.
            if (combination.basis != this.basis || combination.GetType() != GetType()
                || combination.parameters.Length != this.parameters.Length)
            {
                throw new ArgumentException(Strings.OnlyAddSameBasis);
            }

            // When factor is exactly 1.0, the multiplication is skipped; the result is the same in
            // either branch.
            if (factor == 1.0)
            {
                // This modifies this instance in place and returns it, so the caller's object
                // changes. The static Add and Subtract clone first to avoid that.
                for (int i = 0; i < combination.Parameters.Length; i++)
                {
                    this.parameters[i] += combination.parameters[i];
                }
            }
            else
            {
                for (int i = 0; i < combination.Parameters.Length; i++)
                {
                    this.parameters[i] += factor * combination.parameters[i];
                }
            }

            return this;
        }


        /// <summary>
        /// Returns the sum of two linear combinations.
        /// </summary>
        /// <param name="combination1">The first linear combination
        /// to add.</param>
        /// <param name="combination2">The second linear combination
        /// to add.</param>
        /// <exception cref="ArgumentNullException">
        /// One or more arguments are <see langword="null"/>.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// Both linear combinations must belong to the same
        /// <see cref="FunctionBasis"/>.
        /// </exception>
        public static LinearCombination Add(
            LinearCombination combination1, LinearCombination combination2)
        {
            if (combination1 == null)
            {
                throw new ArgumentNullException("combination1");
            }
            if (combination2 == null)
            {
                throw new ArgumentNullException("combination2");
            }

            // The clone keeps combination1 unchanged. The basis check happens inside sum.Add.
            LinearCombination sum = (LinearCombination)combination1.Clone();
            sum.Add(combination2);

            return sum;
        }


        /// <summary>
        /// Returns the difference of two linear combinations.
        /// </summary>
        /// <param name="combination1">The term from which to subtract.</param>
        /// <param name="combination2">The term to subtract.</param>
        /// <exception cref="ArgumentNullException">
        /// One or more arguments are <see langword="null"/>.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// Both linear combinations must belong to the same
        /// <see cref="FunctionBasis"/>.
        /// </exception>
        public static LinearCombination Subtract(
            LinearCombination combination1, LinearCombination combination2)
        {
            if (combination1 == null)
            {
                throw new ArgumentNullException("combination1");
            }
            if (combination2 == null)
            {
                throw new ArgumentNullException("combination2");
            }
            // This checks the basis before cloning, so nothing is copied when the bases differ.
            if (combination1.basis != combination2.basis)
            {
                throw new ArgumentException(Strings.OnlyAddSameBasis);
            }

            LinearCombination difference
                 = (LinearCombination)combination1.Clone();
            difference.Subtract(combination2);

            return difference;
        }


        /// <summary>
        /// Returns the negative of the given linear combination.
        /// </summary>
        /// <param name="combination">The linear combination to
        /// negate.</param>
        /// <exception cref="ArgumentNullException">
        /// The argument is <see langword="null"/>.
        /// </exception>
        public static LinearCombination Negate(LinearCombination combination)
        {
            if (combination == null)
            {
                throw new ArgumentNullException("combination");
            }

            LinearCombination negative
                 = (LinearCombination)combination.Clone();
            for (int i = 0; i < negative.parameters.Length; i++)
            {
                negative.parameters[i] = -negative.parameters[i];
            }

            return negative;
        }


        /// <summary>
        /// Returns the given linear combination multiplied by the given factor.
        /// </summary>
        /// <param name="factor">The multiplication factor.</param>
        /// <param name="combination">The linear combination to be
        /// multiplied.</param>
        /// <exception cref="ArgumentNullException">
        /// The argument is <see langword="null"/>.
        /// </exception>
        public static LinearCombination Multiply(
            double factor, LinearCombination combination)
        {
            if (combination == null)
            {
                throw new ArgumentNullException("combination");
            }

            // A zero factor returns a new combination on the same basis with all coefficients left
            // at their initial values.
            if (factor == 0.0)
            {
                return new LinearCombination(combination.Basis);
            }

            // A new instance is created, not a clone, so the result is always a plain
            // LinearCombination built from the basis, whatever the runtime type of the input.
            LinearCombination product
                 = new LinearCombination(combination.Basis);
            for (int i = 0; i < combination.parameters.Length; i++)
            {
                product.parameters[i] = factor * combination.parameters[i];
            }

            return product;
        }


        /// <summary>
        /// Returns the given linear combination divided by the
        /// given divisor.
        /// </summary>
        /// <param name="combination">The linear combination to be
        /// divided.</param>
        /// <param name="factor">The divisor.</param>
        /// <exception cref="ArgumentNullException">
        /// The argument is <see langword="null"/>.
        /// </exception>
        public static LinearCombination Divide(
            LinearCombination combination, double factor)
        {
            // Dividing by factor is done as multiplying by 1/factor. A factor of 0 gives an
            // infinite reciprocal rather than an exception, and the zero shortcut in Multiply
            // never applies here.
            return Multiply(1.0 / factor, combination);
        }
    }
}
