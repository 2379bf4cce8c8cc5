using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Collections;

namespace Extreme
{
    internal class GSE<A>
    {
        private A _cos = Operations<A>.One;
        private A _sin = Operations<A>.Zero;
        private A _r = Operations<A>.NaN;

        /// <summary>
        /// Creates the Givens rotation matrix for the two specified values.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        public GSE(A a, A b)
        {
            // The field initializers are overwritten here; CreateGivensRotation fills the cosine
            // and sine, and a receives r.
            _cos = _sin = Operations<A>.Zero;

            LinearAlgebraOperations.CreateGivensRotation(ref a, ref b, ref _cos, ref _sin);
            _r = a;
        }

        /// <summary>
        /// Applies the Givens rotation to the specified vectors.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public void Apply(DenseVector<A> x, DenseVector<A> y)
        {
            // Rotate walks x.Length elements of both vectors, so a shorter y would be read past
            // its end.
            if (x.Length != y.Length)
                throw ArgumentError.VectorLengthsNotEqual("x", "y");

            LinearAlgebraOperations.Rotate(x.Length, x.Storage, y.Storage, _cos, _sin);
        }

        /// <summary>
        /// Applies the Givens rotation to the specified vectors.
        /// </summary>
        /// <param name="n"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public void Apply(int n, ArraySlice<A> x, ArraySlice<A> y)
        {
            LinearAlgebraOperations.Rotate(n, x, y, _cos, _sin);
        }

        /// <summary>
        /// Applies the rotation matrix to the specified pair of values.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        public void Apply(ref A a, ref A b)
        {
            // The old a is needed to compute the new b, so the new a is kept in tmp until b is
            // done.
            A tmp = Operations<A>.Add(
                Operations<A>.Multiply(_cos, a),
                Operations<A>.Multiply(_sin, b));
            // With c = cos and s = sin, the pair becomes (c·a + s·b, c·b − s·a); for c = 0.6, s =
            // 0.8, (3, 4) maps to (5, 0).
            b = Operations<A>.Subtract(
                Operations<A>.Multiply(_cos, b),
                Operations<A>.Multiply(_sin, a));
            a = tmp;
        }

        /// <summary>
        /// Gets the r-component of the rotated pair.
        /// </summary>
        public A Value { get { return _r; } }
    }

}
