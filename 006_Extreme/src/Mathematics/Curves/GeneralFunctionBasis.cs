using System;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Mathematics.Curves
{
    /// <summary>
    /// Represents a set of functions that can be used to build linear combinations.
    /// </summary>
    public class GeneralFunctionBasis : FunctionBasis
    {
        private Func<double, double>[] functions;

        private Func<double, double>[] derivativeFunctions;

        /// <summary>
        /// Initializes a new instance of the <see cref="GeneralFunctionBasis"/> class with the
        /// specified function count (vector length).
        /// </summary>
        /// <param name="basis">An array of functions comprising the basis.</param>
        public GeneralFunctionBasis(params Func<double, double>[] basis)
            : base(basis == null ? 0 : basis.Length)
        {
            CF.O(basis, "basis");

            // The array is copied, so the caller replacing entries later does not change the
            // basis.
            functions = (Func<double, double>[])basis.Clone();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GeneralFunctionBasis"/> class with the
        /// specified functions and their derivatives.
        /// </summary>
        /// <param name="basis">An array of functions comprising the basis.</param>
        /// <param name="derivatives">An array of functions that compute the derivatives of the basis functions.</param>
        public GeneralFunctionBasis(Func<double, double>[] basis,
            Func<double, double>[] derivatives)
            : this(basis)
        {
            CF.O(derivatives, "derivatives");

            // One derivative is needed per basis function, matched by index.
            if (derivatives.Length != Length)
                throw new DimensionMismatchException(
                    DimensionType.Unknown, "derivatives", DimensionType.Unknown);
            derivativeFunctions = (Func<double, double>[])derivatives.Clone();
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="GeneralFunctionBasis"/> has has
        /// derivative functions.
        /// </summary>
        /// <value>
        ///     <see langword="true" /> if this instance has derivatives; otherwise, <see langword="false" />.
        /// </value>
        public bool HasDerivatives
        {
            get { return derivativeFunctions != null; }
        }

        /// <summary>
        /// Fills the vector with the values of the functions in the basis at the
        /// specified point.
        /// </summary>
        /// <param name="x">The position where the values are needed.</param>
        /// <param name="values">The vector that is filled with the function values.</param>
        /// <exception cref="ArgumentNullException"><paramref name="values"/> is null (<see langword="Nothing" /> in Visual Basic).</exception>
        /// <exception cref="DimensionMismatchException">The length of <paramref name="values"/> vector is less than the number of functions in the basis.</exception>
        public override void FillValues(double x, DenseVector<double> values)
        {
            CF.O(values, "values");
            if (values.Length < Length)
                throw new DimensionMismatchException(DimensionType.Length, "values", Resources.GetString("dimensionMismatchNotEnoughElements"));

            for (int i = 0; i < Length; i++)
                values[i] = functions[i](x);
        }

        /// <summary>
        /// Fills the vector with the values of the derivatives of the functions in the basis at the
        /// specified point.
        /// </summary>
        /// <param name="x">The position where the values of the derivatives are needed.</param>
        /// <param name="derivatives">The vector that is filled with the function derivatives.</param>
        /// <exception cref="ArgumentNullException"><paramref name="derivatives"/> is null (<see langword="Nothing" /> in Visual Basic).</exception>
        /// <exception cref="DimensionMismatchException">The length of <paramref name="derivatives"/> vector is less than the number of functions in the basis.</exception>
        public override void FillDerivatives(double x, DenseVector<double> derivatives)
        {
            CF.O(derivatives, "derivatives");
            // The values vector may be longer than needed; only the first Length entries are
            // written.
            if (derivatives.Length < functions.Length)
                throw new DimensionMismatchException(DimensionType.Length, "derivatives", Resources.GetString("dimensionMismatchNotEnoughElements"));
            // Without derivative functions, each basis function is differentiated numerically.
            if (!HasDerivatives)
            {
                FillNumericalDerivatives(x, derivatives);
                return;
            }

            for (int i = 0; i < derivativeFunctions.Length; i++)
                derivatives[i] = derivativeFunctions[i](x);
        }

        private void FillNumericalDerivatives(double x, DenseVector<double> derivatives)
        {
            for (int i = 0; i < functions.Length; i++)
                derivatives[i] = FunctionMath.Derivative(this[i], x);
        }

        /// <summary>
        /// Gets the specified function in the basis.
        /// </summary>
        /// <param name="index">An index.</param>
        /// <returns>The basis function specified by the <paramref name="index"/> parameter.</returns>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="index"/> is less than 0 or greater than the number of functions in the basis minus one.</exception>
        public override Func<double, double> this[int index]
        {
            get
            {
                if (index < 0 || index >= functions.Length)
                    throw new ArgumentOutOfRangeException("index");
                return functions[index];
            }
        }
    }
}
