/*
 * Provides a small value wrapper around a complex matrix, plus bit-flag helpers for transpose
 * operations, stored triangles, mutability, intent and PK options. Most helpers combine flags with
 * AND, XOR or masking, so they return new flag values and never change their input.
 */
namespace Extreme
{
    using Extreme.Mathematics;

    internal struct ComplexMatrixHolder<T>
    {
        private Matrix<Complex<T>> matrix;

        public ComplexMatrixHolder(Matrix<Complex<T>> matrix)
        {
            this.matrix = matrix;
        }

        public Matrix<Complex<T>> Matrix => 
            this.matrix;
    }

    internal static class InternalExtensions
    {
        /// <summary>
        /// XOR flips only the Transpose bits, so toggling twice gives back the original operation.
        /// </summary>
        public static TransposeOperation ToggleTranspose(this TransposeOperation transOp) => 
            (TransposeOperation.Transpose ^ transOp);

        public static TransposeOperation ToggleConjugateTranspose(this TransposeOperation transOp) => 
            (TransposeOperation.ConjugateTranspose ^ transOp);

        /// <summary>
        /// Lower and Upper trade places; any other triangle value is returned unchanged.
        /// </summary>
        public static MatrixTriangle Swap(this MatrixTriangle triangle)
        {
            if (triangle == MatrixTriangle.Lower)
            {
                return MatrixTriangle.Upper;
            }
            if (triangle == MatrixTriangle.Upper)
            {
                return MatrixTriangle.Lower;
            }
            return triangle;
        }

        /// <summary>
        /// True only when every flag set in mutability is also set in the attributes' mutability.
        /// </summary>
        internal static bool IsSatisfiedBy(this ArrayMutability mutability, ArrayAttributes attributes) => 
            ((mutability & attributes.Mutability) == mutability);

        /// <summary>
        /// Transposing flips which triangle is meant: stored upper and not transposed gives true,
        /// stored upper and transposed gives false, and stored lower and transposed gives true.
        /// </summary>
        internal static bool IsEffectivelyUpper(this ArrayAttributes attributes) => 
            (attributes.IsTransposed ^ attributes.IsStoredInUpperTriangle);

        public static PK Intersect(this PK options, PK newOptions) => 
            (options & newOptions);

        public static PK ToggleEB(this PK options) => 
            (options ^ PK.EB);

        /// <summary>
        /// Clears every option except DB.
        /// </summary>
        public static PK KeepDB(this PK options) => 
            (options & PK.DB);

        public static bool HasConstantValues(this ArrayMutability mutability) => 
            ((mutability & ArrayMutability.MutableValues) == ArrayMutability.Constant);

        public static bool HasConstantSize(this ArrayMutability mutability) => 
            ((mutability & ArrayMutability.MutableSize) == ArrayMutability.Constant);

        public static bool HasConstantStructure(this ArrayMutability mutability) => 
            ((mutability & ArrayMutability.MutableStructure) == ArrayMutability.Constant);

        public static bool IsTransposed(this TransposeOperation transOp) => 
            ((transOp & TransposeOperation.Transpose) != TransposeOperation.None);

        public static bool IsConjugated(this TransposeOperation transOp) => 
            ((transOp & TransposeOperation.Conjugate) != TransposeOperation.None);

        /// <summary>
        /// True when no ReadOnlyCopy bit is set in the intent.
        /// </summary>
        public static bool ExcludesReadOnlyCopy(this Intent intent) => 
            ((intent & Intent.ReadOnlyCopy) == 0);
    }
}
