/*
 * Single-precision real and complex BLAS-style operations are provided here as overrides of
 * ManagedLinearAlgebraOperationsOfSingle, each of which forwards its work to routines on GSB. Each
 * method follows the same path: it turns enum arguments into BLAS character codes, reads strides
 * and leading dimensions from the slices and arrays, computes a starting index for each vector
 * with BlasOffset, then passes arrays, offsets, strides and dimensions to one GSB call. Real
 * methods pass the backing arrays (Values) directly. Complex methods instead wrap each argument
 * with BM.O in a WL handle held by a using block, pass WL.O of that handle, and convert complex
 * scalars to the RSB type first. The two constant strings are the only shared data, and no method
 * depends on another having been called first.
 */
using System;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Implementation;
using Extreme.Collections;
using RSB = Extreme.NativeComplexOfSingle;

namespace Extreme
{
    /// <summary>
    /// Single precision linear algebra operations based on a
    /// managed implementation of the Basic Linear Algebra Subprograms.
    /// </summary>
    class FSB : ManagedLinearAlgebraOperationsOfSingle
    {
        /// <summary>
        /// Only the complex methods use this string; they index it with the integer value of a
        /// TransposeOperation. The enum's numeric values must therefore match the character
        /// positions, and a value of 4 or more would throw IndexOutOfRangeException.
        /// </summary>
        const String tranChar = "NTRC";  // for conversion from TransposeOperation to BLAS char
        /// <summary>
        /// Every norm method, real and complex, indexes this string with (int)norm. The MatrixNorm
        /// numeric values have to stay in step with the character order, and any value outside 0..3
        /// throws.
        /// </summary>
        const String normChar = "FOIM";  // for conversion from MatrixNorm to BLAS char

        /// <summary>
        /// The class holds no instance fields, so an instance carries no per-call state between
        /// methods.
        /// </summary>
        public FSB() : base() { }

        public override string Name
        {
            // The name comes entirely from HSB.O(); nothing is built or cached in this class.
            get { return HSB.O(); }
        }

        public override Extreme.Providers.Platform Platform
        {
            // The platform is a fixed constant and does not depend on what the GSB or HSB calls
            // do.
            get { return Extreme.Providers.Platform.Managed; }
        }

        public override int MaxDegreeOfParallelism
        {
            get
            {
                // The getter reads the value back through HSB.O with the MklDomain.Blas argument;
                // this class stores no copy of its own.
                return HSB.O(Extreme.Providers.Mkl.MklDomain.Blas);
            }
            set
            {
                // The setter passes value straight through for the same Blas domain that the
                // getter reads, with no range check here.
                HSB.O(Extreme.Providers.Mkl.MklDomain.Blas, value);
            }
        }

        #region Level 1 BLAS

        /// <summary>
        /// Scales n strided elements of x in place by alpha. The slice is addressed inside its
        /// backing array through a start index and a stride rather than being copied.
        /// </summary>
        public override void MultiplyInPlace(int n, float alpha, ArraySlice<float> x)
        {
            // With n == 0 there is nothing to touch, so the method returns before reading the
            // stride or computing any offset.
            if (n == 0) return;

            // The stride is passed with its sign. A negative stride walks the slice backwards,
            // which is why the offset below needs the element count.
            int incx = x.Stride;

            // Determine pointer to first value 
            int ix = x.BlasOffset(n);
            // The whole backing array goes to the call together with ix and incx, so the call can
            // reach elements outside the slice if n does not fit the slice's length and stride.
            GSB.O(n, alpha, x.Values, ix, incx);
        }

        /// <summary>
        /// Adds alpha times x into y. Only y is written, and the two slices may have different
        /// strides, including strides of opposite sign.
        /// </summary>
        public override void MultiplyAndAddInPlace(int n, float alpha, ArraySlice<float> x, ArraySlice<float> y)
        {
            // Skipping the call for n == 0 leaves y exactly as it was.
            if (n == 0) return;

            int incx = x.Stride;
            int incy = y.Stride;

            // Determine pointer to first value 
            int ix = x.BlasOffset(n);
            // Both offsets use the same n, since x and y are walked in step for n elements.
            int iy = y.BlasOffset(n);
            GSB.O(n, alpha, x.Values, ix, incx, y.Values, iy, incy);
        }

        /// <summary>
        /// Returns the real dot product of n paired elements of x and y.
        /// </summary>
        public override float DotProduct(int n, ArraySlice<float> x, ArraySlice<float> y)
        {
            // The empty sum is 0, so this case returns without any call.
            if (n == 0) return 0;

            int incx = x.Stride;
            int incy = y.Stride;

            // Determine pointer to first value 
            int ix = x.BlasOffset(n);
            int iy = y.BlasOffset(n);

            // The call's float result is returned unchanged; no scaling or conversion is applied
            // here.
            return GSB.O(n, x.Values, ix, incx, y.Values, iy, incy);
        }

        /// <summary>
        /// Exchanges n elements between x and y. Both backing arrays are modified in place.
        /// </summary>
        public override void Swap(int n, ArraySlice<float> x, ArraySlice<float> y)
        {
            if (n == 0) return;

            int incx = x.Stride;
            int incy = y.Stride;

            // Determine pointer to first value 
            int ix = x.BlasOffset(n);
            int iy = y.BlasOffset(n);
            // If x and y share a backing array with overlapping ranges, the result depends on the
            // order in which the call visits elements.
            GSB.fv(n, x.Values, ix, incx, y.Values, iy, incy);
        }

        /// <summary>
        /// Copies n elements of x into y. Only y's backing array is written, and x is read only.
        /// </summary>
        public override void Copy(int n, ArraySlice<float> x, ArraySlice<float> y)
        {
            // For n == 0 the destination is left untouched.
            if (n == 0) return;

            int incx = x.Stride;
            int incy = y.Stride;

            // Determine pointer to first value 
            int ix = x.BlasOffset(n);
            int iy = y.BlasOffset(n);
            GSB.Z(n, x.Values, ix, incx, y.Values, iy, incy);
        }

        /// <summary>
        /// Returns the Euclidean length of the n strided elements of x. It returns 0 for an empty
        /// vector without calling GSB.
        /// </summary>
        public override float TwoNorm(int n, ArraySlice<float> x)
        {
            if (n == 0) return 0;

            int incx = x.Stride;

            // Determine pointer to first value 
            int ix = x.BlasOffset(n);

            return GSB.O(n, x.Values, ix, incx);
        }

        /// <summary>
        /// Returns the sum of absolute values of x. The n == 0 guard gives 0, the correct value for
        /// an empty sum.
        /// </summary>
        public override float OneNorm(int n, ArraySlice<float> x)
        {
            if (n == 0) return 0;

            int incx = x.Stride;

            // Determine pointer to first value 
            int ix = x.BlasOffset(n);

            return GSB.Z(n, x.Values, ix, incx);
        }

        /// <summary>
        /// Returns the zero-based index of the element of x with the largest absolute value. There
        /// is no n == 0 guard here, so n reaches the call as given.
        /// </summary>
        public override int AbsoluteMaxIndex(int n, ArraySlice<float> x)
        {
            // The call always scans forward through memory using the absolute stride. Direction is
            // handled afterwards by remapping the index.
            int incx = Math.Abs(x.Stride);

            // Determine pointer to first value 
            int ix = x.BlasOffset(n);

            // The index returned by the call is one-based, following the BLAS convention.
            int i = GSB.fw(n, x.Values, ix, incx);

            // With a negative stride the memory order is the reverse of the slice's logical order,
            // so memory position i is logical element n - i. For example, with n = 5 and i = 2 the
            // result is 3 for a negative stride and 1 for a positive one.
            if (x.Stride < 0)
            {
                return n - i;
            }
            return i - 1;
        }

        /// <summary>
        /// Builds a plane rotation from a and b. Because all four parameters are ref, the call may
        /// overwrite a and b as well as setting c and s in the caller's variables.
        /// </summary>
        public override void CreateGivensRotation(ref float a, ref float b, ref float c, ref float s)
        {
            GSB.O(ref a, ref b, ref c, ref s);
        }

        /// <summary>
        /// Applies the rotation given by c and s to the paired elements of x and y. Both vectors
        /// are modified in place.
        /// </summary>
        public override void Rotate(int n, ArraySlice<float> x, ArraySlice<float> y, float c, float s)
        {
            if (n == 0) return;

            int incx = x.Stride;
            int incy = y.Stride;

            // Determine pointer to first value 
            int ix = x.BlasOffset(n);
            int iy = y.BlasOffset(n);
            // The arguments c and s are passed after the vector arguments, which differs from the
            // order of this method's own parameters.
            GSB.AB(n, x.Values, ix, incx, y.Values, iy, incy, c, s);
        }

        /// <summary>
        /// Builds a modified Givens rotation. d1, d2 and x1 are ref and may be overwritten, y1 is
        /// passed by value, and the caller-supplied param array receives the rotation description,
        /// so it must be allocated before the call.
        /// </summary>
        public override void CreateModifiedGivensRotation(
            ref float d1, ref float d2, ref float x1, float y1, float[] param)
        {
            GSB.O(ref d1, ref d2, ref x1, y1, param);
        }

        /// <summary>
        /// Applies a modified rotation described by param, the same array layout that
        /// CreateModifiedGivensRotation fills. Both x and y are updated in place.
        /// </summary>
        public override void ApplyModifiedGivensRotation(
            int n, ArraySlice<float> x, ArraySlice<float> y, float[] param)
        {
            if (n == 0) return;

            int incx = x.Stride;
            int incy = y.Stride;

            // Determine pointer to first value 
            int ix = x.BlasOffset(n);
            int iy = y.BlasOffset(n);
            // The param array is forwarded unchanged, so its contents determine which form of
            // rotation the call applies.
            GSB.O(n, x.Values, ix, incx, y.Values, iy, incy, param);
        }

        #endregion

        #region Level 2 BLAS

        /// <summary>
        /// Real matrix-vector multiply-add on a general m by n matrix, updating y in place with
        /// alpha, a, x and beta.
        /// </summary>
        public override void MultiplyAndAddInPlace(
            TransposeOperation transA,
            int m, int n, 
            float alpha, Array2D<float> a, ArraySlice<float> x,
            float beta, ArraySlice<float> y)
        {
            // Despite its name, transpose is true when no transposition is requested. Every other
            // TransposeOperation value, including a conjugate transpose, becomes 'T', because
            // conjugation has no effect on real numbers.
            bool transpose = transA == TransposeOperation.None ||
                transA == TransposeOperation.DontCare;
            int incx = x.Stride;
            int incy = y.Stride;
            // The leading dimension and a.Offset together tell the call where the matrix sits
            // inside a.Values.
            int lda = a.LeadingDimension;

            // Determine pointer to first value 
            int ix = x.BlasOffset(transpose ? n : m);
            int iy = y.BlasOffset(transpose ? m : n);
            GSB.O(
                transpose ? 'N' : 'T', m, n, alpha, a.Values, a.Offset, lda,
                x.Values, ix, incx, beta, y.Values, iy, incy);
        }

        /// <summary>
        /// Multiplies x in place by a real triangular n by n matrix. Unlike the level 1 methods,
        /// there is no n == 0 guard, so n is passed to the call unchanged.
        /// </summary>
        public override void TriangularMultiplyInPlace(
            MatrixTriangle storageTriangle,
            TransposeOperation transA, MatrixDiagonal diag, 
            int n,
            Array2D<float> a, ArraySlice<float> x)
        {
            int lda = a.LeadingDimension;
            int incx = x.Stride;
            // Any value other than Upper selects the lower triangle, so only the triangle named
            // here is meant to be read from a.
            char uplo = storageTriangle == MatrixTriangle.Upper ? 'U' : 'L';
            char trans;
            // Only None and DontCare give 'N'; every other value gives 'T'. For real data this
            // also covers conjugate transposition.
            switch (transA)
            {
                case TransposeOperation.None:
                case TransposeOperation.DontCare:
                    trans = 'N';
                    break;
                default:
                    trans = 'T';
                    break;
            }
            // Anything other than NonUnit becomes 'U', which in BLAS convention treats the
            // diagonal as ones without reading it.
            char cdiag = diag == MatrixDiagonal.NonUnit ? 'N' : 'U';

            // The starting offset of x is computed inline from n, the length of the triangular
            // system.
            GSB.O(uplo, trans, cdiag, n, a.Values, a.Offset, lda,
                x.Values, x.BlasOffset(n), incx);
        }

        /// <summary>
        /// Solves a triangular system with x as right-hand side, overwriting x with the solution.
        /// The matrix is not checked for zero diagonal entries before the call.
        /// </summary>
        public override void TriangularSolveInPlace(
            MatrixTriangle storageTriangle, 
            TransposeOperation transA, MatrixDiagonal diag,
            int n, 
            Array2D<float> a, ArraySlice<float> x)
        {
            int lda = a.LeadingDimension;
            int incx = x.Stride;
            char uplo = storageTriangle == MatrixTriangle.Upper ? 'U' : 'L';
            char trans;
            switch (transA)
            {
                case TransposeOperation.None:
                case TransposeOperation.DontCare:
                    trans = 'N';
                    break;
                default:
                    trans = 'T';
                    break;
            }
            char cdiag = diag == MatrixDiagonal.NonUnit ? 'N' : 'U';

            // The argument list matches the multiply method exactly; only the GSB routine differs
            // (Z instead of O).
            GSB.Z(uplo, trans, cdiag, n, a.Values, a.Offset, lda,
                x.Values, x.BlasOffset(n), incx);
        }

        /// <summary>
        /// Matrix-vector multiply-add with a real symmetric matrix, of which only the
        /// storageTriangle half is passed as significant. x and y both have n elements.
        /// </summary>
        public override void SymmetricMultiplyAndAddInPlace(
            MatrixTriangle storageTriangle, int n, float alpha,
            Array2D<float> a, ArraySlice<float> x, float beta, ArraySlice<float> y)
        {
            int lda = a.LeadingDimension;
            int incx = x.Stride;
            int incy = y.Stride;

            char uplo = storageTriangle == MatrixTriangle.Upper ? 'U' : 'L';

            // Determine pointer to first value 
            int ix = x.BlasOffset(n);
            int iy = y.BlasOffset(n);
            // The uplo code comes before n, following the BLAS argument order for symmetric
            // routines.
            GSB.O(
                uplo, n, alpha, a.Values, a.Offset, lda,
                x.Values, ix, incx, beta, y.Values, iy, incy);
        }

        /// <summary>
        /// Rank-one update of the general m by n matrix a from x and y, written in place into a.
        /// </summary>
        public override void RankUpdate(
            int m, int n, 
            float alpha, ArraySlice<float> x, ArraySlice<float> y,
            Array2D<float> a)
        {
            int lda = a.LeadingDimension;
            int incx = x.Stride;
            int incy = y.Stride;

            // Determine pointer to first value 
            int ix = x.BlasOffset(m);
            int iy = y.BlasOffset(n);
            GSB.O(
                m, n, alpha, x.Values, ix, incx, y.Values, iy, incy,
                a.Values, a.Offset, lda);
        }

        /// <summary>
        /// Symmetric rank-one update of a from a single vector x. Only the triangle selected by
        /// storageTriangle is passed to the call as the part to update.
        /// </summary>
        public override void SymmetricRankUpdate(
            MatrixTriangle storageTriangle, int n, float alpha, ArraySlice<float> x, Array2D<float> a)
        {
            int lda = a.LeadingDimension;
            int incx = x.Stride;

            // Determine pointer to first value 
            int ix = x.BlasOffset(n);
            // The uplo character is computed inline here instead of being kept in a local as in
            // the neighbouring methods.
            GSB.O(
                storageTriangle == MatrixTriangle.Upper ? 'U' : 'L',
                n, alpha, x.Values, ix, incx, a.Values, a.Offset, lda);
        }

        /// <summary>
        /// Symmetric rank-two update of a from x and y, both of length n, in place in the selected
        /// triangle.
        /// </summary>
        public override void SymmetricRankUpdate(
            MatrixTriangle storageTriangle, int n, 
            float alpha, ArraySlice<float> x, ArraySlice<float> y, Array2D<float> a)
        {
            int lda = a.LeadingDimension;
            int incx = x.Stride;
            int incy = y.Stride;

            // Determine pointer to first value 
            int ix = x.BlasOffset(n);
            int iy = y.BlasOffset(n);
            GSB.O(
                storageTriangle == MatrixTriangle.Upper ? 'U' : 'L',
                n, alpha, x.Values, ix, incx, y.Values, iy, incy, a.Values, a.Offset, lda);
        }

        #endregion

        #region Level 2 BLAS Band storage

        /// <summary>
        /// Matrix-vector multiply-add for a real band matrix with kl sub-diagonals and ku
        /// super-diagonals, stored in band form in a.
        /// </summary>
        public override void BandMultiplyAndAddInPlace(
            TransposeOperation transA,
            int m, int n, int kl, int ku,
            float alpha, Array2D<float> a, ArraySlice<float> x,
            float beta, ArraySlice<float> y)
        {
            // The same None/DontCare test is done twice: once as a bool to pick the vector
            // lengths, and once in the switch to pick the BLAS character.
            bool transpose = transA == TransposeOperation.None ||
                transA == TransposeOperation.DontCare;
            int incx = x.Stride;
            int incy = y.Stride;
            // In BLAS band storage the leading dimension must be at least kl + ku + 1. It is read
            // from a but not checked here.
            int lda = a.LeadingDimension;

            char trans;
            switch (transA)
            {
                case TransposeOperation.None:
                case TransposeOperation.DontCare:
                    trans = 'N';
                    break;
                default:
                    trans = 'T';
                    break;
            }

            // Determine pointer to first value 
            int ix = x.BlasOffset(transpose ? n : m);
            int iy = y.BlasOffset(transpose ? m : n);
            GSB.Z(
                trans, m, n, kl, ku, alpha, a.Values, a.Offset, lda,
                x.Values, ix, incx, beta, y.Values, iy, incy);
        }

        /// <summary>
        /// Multiplies x in place by a real triangular band matrix with k off-diagonals. As in the
        /// dense version, every non-None/DontCare value maps to 'T'.
        /// </summary>
        public override void BandTriangularMultiplyInPlace(
            MatrixTriangle storageTriangle,
            TransposeOperation transA, MatrixDiagonal diag,
            int n, int k,
            Array2D<float> a, ArraySlice<float> x)
        {
            int lda = a.LeadingDimension;
            int incx = x.Stride;
            char uplo = storageTriangle == MatrixTriangle.Upper ? 'U' : 'L';
            char trans;
            switch (transA)
            {
                case TransposeOperation.None:
                case TransposeOperation.DontCare:
                    trans = 'N';
                    break;
                default:
                    trans = 'T';
                    break;
            }
            char cdiag = diag == MatrixDiagonal.NonUnit ? 'N' : 'U';

            GSB.O(uplo, trans, cdiag, n, k, a.Values, a.Offset, lda,
                x.Values, x.BlasOffset(n), incx);
        }

        /// <summary>
        /// Solves a triangular band system in place in x, with the same argument translation as the
        /// band multiply and the same absence of singularity checks.
        /// </summary>
        public override void BandTriangularSolveInPlace(
            MatrixTriangle storageTriangle,
            TransposeOperation transA, MatrixDiagonal diag,
            int n, int k,
            Array2D<float> a, ArraySlice<float> x)
        {
            int lda = a.LeadingDimension;
            int incx = x.Stride;
            char uplo = storageTriangle == MatrixTriangle.Upper ? 'U' : 'L';
            char trans;
            switch (transA)
            {
                case TransposeOperation.None:
                case TransposeOperation.DontCare:
                    trans = 'N';
                    break;
                default:
                    trans = 'T';
                    break;
            }
            char cdiag = diag == MatrixDiagonal.NonUnit ? 'N' : 'U';

            GSB.Z(uplo, trans, cdiag, n, k, a.Values, a.Offset, lda,
                x.Values, x.BlasOffset(n), incx);
        }

        /// <summary>
        /// Symmetric band matrix-vector multiply-add, with k off-diagonals stored in the chosen
        /// triangle. x and y each have n elements.
        /// </summary>
        public override void BandSymmetricMultiplyAndAddInPlace(
            MatrixTriangle storageTriangle, int n, int k, float alpha,
            Array2D<float> a, ArraySlice<float> x, float beta, ArraySlice<float> y)
        {
            int lda = a.LeadingDimension;
            int incx = x.Stride;
            int incy = y.Stride;

            char uplo = storageTriangle == MatrixTriangle.Upper ? 'U' : 'L';

            // Determine pointer to first value 
            int ix = x.BlasOffset(n);
            int iy = y.BlasOffset(n);
            GSB.AB(
                uplo, n, k, alpha, a.Values, a.Offset, lda,
                x.Values, ix, incx, beta, y.Values, iy, incy);
        }

        #endregion

        #region Level 3 BLAS

        /// <summary>
        /// General real matrix-matrix multiply-add into c. With both codes 'N', a is m by k, b is k
        /// by n and c is m by n; a 'T' swaps the two dimensions of the matrix it applies to.
        /// </summary>
        public override void MultiplyAndAddInPlace(
            TransposeOperation transA, TransposeOperation transB,
            int m, int n, int k,
            float alpha, Array2D<float> a, Array2D<float> b,
            float beta, Array2D<float> c)
        {
            // Matrices carry no stride. Their position in Values is given by Offset, and columns
            // are spaced by the leading dimension.
            int lda = a.LeadingDimension;
            int ldb = b.LeadingDimension;
            int ldc = c.LeadingDimension;

            // Each operand gets its own switch, so a and b can be transposed independently.
            char trans1;
            switch (transA)
            {
                case TransposeOperation.None:
                case TransposeOperation.DontCare:
                    trans1 = 'N';
                    break;
                default:
                    trans1 = 'T';
                    break;
            }
            char trans2;
            switch (transB)
            {
                case TransposeOperation.None:
                case TransposeOperation.DontCare:
                    trans2 = 'N';
                    break;
                default:
                    trans2 = 'T';
                    break;
            }

            GSB.Z(
                trans1, trans2, m, n, k, alpha, a.Values, a.Offset, lda,
                b.Values, b.Offset, ldb, beta, c.Values, c.Offset, ldc);
        }

        /// <summary>
        /// Symmetric matrix multiply-add. With side 'L' the symmetric a is m by m and multiplies b
        /// from the left; with 'R' it is n by n and multiplies from the right.
        /// </summary>
        public override void SymmetricMultiplyAndAddInPlace(
            MatrixOperationSide side,
            MatrixTriangle storageTriangle, int m, int n,
            float alpha, Array2D<float> a, Array2D<float> b,
            float beta, Array2D<float> c)
        {
            int lda = a.LeadingDimension;
            int ldb = b.LeadingDimension;
            int ldc = c.LeadingDimension;

            char uplo = storageTriangle == MatrixTriangle.Upper ? 'U' : 'L';
            char cside = side == MatrixOperationSide.Left ? 'L' : 'R';

            // The side code goes first and the triangle code second, in BLAS argument order.
            GSB.O(
                cside, uplo, m, n, alpha, a.Values, a.Offset, lda,
                b.Values, b.Offset, ldb, beta, c.Values, c.Offset, ldc);
        }

        /// <summary>
        /// Multiplies b in place by alpha times the triangular matrix a, from the side given. The
        /// product overwrites b, so b's original values are lost.
        /// </summary>
        public override void TriangularMultiplyInPlace(
            MatrixOperationSide side, MatrixTriangle storageTriangle,
            TransposeOperation transA, MatrixDiagonal diag,
            int m, int n,
            float alpha, Array2D<float> a, Array2D<float> b)
        {
            int lda = a.LeadingDimension;
            int ldb = b.LeadingDimension;
            char uplo = storageTriangle == MatrixTriangle.Upper ? 'U' : 'L';
            char cside = side == MatrixOperationSide.Left ? 'L' : 'R';
            char trans;
            switch (transA)
            {
                case TransposeOperation.None:
                case TransposeOperation.DontCare:
                    trans = 'N';
                    break;
                default:
                    trans = 'T';
                    break;
            }
            char cdiag = diag == MatrixDiagonal.NonUnit ? 'N' : 'U';
            GSB.O(
                cside, uplo, trans, cdiag,
                m, n, alpha, a.Values, a.Offset, lda, b.Values, b.Offset, ldb);
        }

        /// <summary>
        /// Solves a triangular system with many right-hand sides, overwriting b. The solution is
        /// scaled by alpha as part of the call, not afterwards.
        /// </summary>
        public override void TriangularSolveInPlace(
            MatrixOperationSide side, MatrixTriangle storageTriangle,
            TransposeOperation transA, MatrixDiagonal diag,
            int m, int n,
            float alpha, Array2D<float> a, Array2D<float> b)
        {
            int lda = a.LeadingDimension;
            int ldb = b.LeadingDimension;
            char uplo = storageTriangle == MatrixTriangle.Upper ? 'U' : 'L';
            char cside = side == MatrixOperationSide.Left ? 'L' : 'R';
            char trans;
            switch (transA)
            {
                case TransposeOperation.None:
                case TransposeOperation.DontCare:
                    trans = 'N';
                    break;
                default:
                    trans = 'T';
                    break;
            }
            char cdiag = diag == MatrixDiagonal.NonUnit ? 'N' : 'U';
            GSB.Z(
                cside, uplo, trans, cdiag,
                m, n, alpha, a.Values, a.Offset, lda, b.Values, b.Offset, ldb);
        }

        /// <summary>
        /// Symmetric rank-k update of c from a. With 'N', a is n by k; otherwise a is k by n. Only
        /// the selected triangle of c is passed as the one to update.
        /// </summary>
        public override void SymmetricRankUpdate(
            MatrixTriangle storageTriangle, TransposeOperation trans, int n, int k,
            float alpha, Array2D<float> a, float beta, Array2D<float> c)
        {
            int lda = a.LeadingDimension;
            int ldc = c.LeadingDimension;
            char uplo = storageTriangle == MatrixTriangle.Upper ? 'U' : 'L';
            char ctrans;
            switch (trans)
            {
                case TransposeOperation.None:
                case TransposeOperation.DontCare:
                    ctrans = 'N';
                    break;
                default:
                    ctrans = 'T';
                    break;
            }

            // beta scales the existing triangle of c inside the call, so c must be initialised
            // even when only alpha times the product is wanted.
            GSB.Z(
                uplo, ctrans, n, k,
                alpha, a.Values, a.Offset, lda,
                beta, c.Values, c.Offset, ldc);
        }

        /// <summary>
        /// Symmetric rank-2k update of c from a and b. a and b share one shape, chosen by trans,
        /// and each has its own leading dimension.
        /// </summary>
        public override void SymmetricRankUpdate(
            MatrixTriangle storageTriangle, TransposeOperation trans, int n, int k,
            float alpha, Array2D<float> a, Array2D<float> b, float beta, Array2D<float> c)
        {
            int lda = a.LeadingDimension;
            int ldb = b.LeadingDimension;
            int ldc = c.LeadingDimension;
            char uplo = storageTriangle == MatrixTriangle.Upper ? 'U' : 'L';
            char ctrans;
            switch (trans)
            {
                case TransposeOperation.None:
                case TransposeOperation.DontCare:
                    ctrans = 'N';
                    break;
                default:
                    ctrans = 'T';
                    break;
            }

            GSB.Z(
                uplo, ctrans, n, k,
                alpha, a.Values, a.Offset, lda,
                b.Values, b.Offset, ldb,
                beta, c.Values, c.Offset, ldc);
        }

        #endregion

        #region Complex level 1 BLAS functions

        /// <summary>
        /// Scales a complex vector by the real factor da. Because da is a float, it goes to the
        /// call without conversion.
        /// </summary>
        public override void MultiplyInPlace(int n, float da,
            ArraySlice<Complex<float>> zx)
        {
            // An empty vector returns before any handle is created.
            if (n == 0) return;

            int incx = zx.Stride;

            // Handle negative increments as in BLAS reference code
            int ix = zx.BlasOffset(n);
            // Unlike the real methods, the array goes to the call as WL.O of a handle opened on
            // the slice. The using block disposes the handle when the call returns or throws.
            using (WL zxHandle = BM.O<Complex<float>>(zx))
            {
                // ix and incx are still computed from the slice itself, so they count complex
                // elements, not float components.
                GSB.O(n, da, WL.O(zxHandle), ix, incx);
            }
        }

        /// <summary>
        /// Scales a complex vector by a complex factor, which must first be converted to the RSB
        /// type that the call takes.
        /// </summary>
        public override void MultiplyInPlace(int n, Complex<float> alpha,
            ArraySlice<Complex<float>> x)
        {
            if (n == 0) return;

            int incx = x.Stride;

            // Convert complex to structure
            RSB complexAlpha = RSB.Z(alpha);

            // Handle negative increments as in BLAS reference code
            int ix = x.BlasOffset(n);
            using (WL xHandle = BM.O<Complex<float>>(x))
            {
                GSB.O(n, complexAlpha, WL.O(xHandle), ix, incx);
            }
        }

        /// <summary>
        /// Complex alpha times x added into y. Two handles are opened in nested using blocks and
        /// released in reverse order once the call returns.
        /// </summary>
        public override void MultiplyAndAddInPlace(
            int n, Complex<float> alpha,
            ArraySlice<Complex<float>> x,
            ArraySlice<Complex<float>> y)
        {
            if (n == 0) return;

            int incx = x.Stride;
            int incy = y.Stride;

            // Convert complex to structure
            RSB complexAlpha = RSB.Z(alpha);

            // Handle negative increments as in BLAS reference code
            int ix = x.BlasOffset(n);
            int iy = y.BlasOffset(n);
            using (WL xHandle = BM.O<Complex<float>>(x))
            using (WL yHandle = BM.O<Complex<float>>(y))
            {
                GSB.O(n, complexAlpha, WL.O(xHandle), ix, incx, WL.O(yHandle), iy, incy);
            }
        }

        /// <summary>
        /// Complex dot product, returned as Complex&lt;float&gt;. There is no n == 0 guard, so n
        /// reaches the call unchanged.
        /// </summary>
        public override Complex<float> ConjugateDotProduct(
            int n, ArraySlice<Complex<float>> x, ArraySlice<Complex<float>> y)
        {
            int incx = x.Stride;
            int incy = y.Stride;

            // Handle negative increments as in BLAS reference code
            int ix = x.BlasOffset(n);
            int iy = y.BlasOffset(n);

            RSB complexResult;
            using (WL xHandle = BM.O<Complex<float>>(x))
            using (WL yHandle = BM.O<Complex<float>>(y))
            {
                // The result is held in an RSB local so that the handles can be released before it
                // is converted.
                complexResult = GSB.O(n, WL.O(xHandle), ix, incx, WL.O(yHandle), iy, incy);
            }

            // The conversion happens outside the using blocks, after the handles on x and y are
            // disposed.
            return RSB.O(complexResult);
        }

        /// <summary>
        /// Takes the same arguments as ConjugateDotProduct and differs only in calling GSB.Z
        /// instead of GSB.O. Which vector, if any, is conjugated is therefore decided by the GSB
        /// routine.
        /// </summary>
        public override Complex<float> DotProduct(
            int n,
            ArraySlice<Complex<float>> x,
            ArraySlice<Complex<float>> y)
        {
            int incx = x.Stride;
            int incy = y.Stride;

            // Handle negative increments as in BLAS reference code
            int ix = x.BlasOffset(n);
            int iy = y.BlasOffset(n);

            RSB complexResult;
            using (WL xHandle = BM.O<Complex<float>>(x))
            using (WL yHandle = BM.O<Complex<float>>(y))
            {
                complexResult = GSB.Z(n, WL.O(xHandle), ix, incx, WL.O(yHandle), iy, incy);
            }

            return RSB.O(complexResult);
        }

        /// <summary>
        /// Exchanges n complex elements between x and y in place, through handles on both slices.
        /// </summary>
        public override void Swap(int n,
            ArraySlice<Complex<float>> x,
            ArraySlice<Complex<float>> y)
        {
            if (n == 0) return;

            int incx = x.Stride;
            int incy = y.Stride;

            // Handle negative increments as in BLAS reference code
            int ix = x.BlasOffset(n);
            int iy = y.BlasOffset(n);
            using (WL xHandle = BM.O<Complex<float>>(x))
            using (WL yHandle = BM.O<Complex<float>>(y))
            {
                GSB.BB(n, WL.O(xHandle), ix, incx, WL.O(yHandle), iy, incy);
            }
        }

        /// <summary>
        /// Copies n complex elements of x into y. y is written through its handle, and x is only
        /// read.
        /// </summary>
        public override void Copy(
            int n,
            ArraySlice<Complex<float>> x,
            ArraySlice<Complex<float>> y)
        {
            if (n == 0) return;

            int incx = x.Stride;
            int incy = y.Stride;

            // Handle negative increments as in BLAS reference code
            int ix = x.BlasOffset(n);
            int iy = y.BlasOffset(n);
            using (WL xHandle = BM.O<Complex<float>>(x))
            using (WL yHandle = BM.O<Complex<float>>(y))
            {
                GSB.CB(n, WL.O(xHandle), ix, incx, WL.O(yHandle), iy, incy);
            }
        }

        /// <summary>
        /// Returns the Euclidean norm of a complex vector as a float. The return inside using still
        /// disposes the handle after the value is computed.
        /// </summary>
        public override float TwoNorm(int n,
            ArraySlice<Complex<float>> x)
        {
            int incx = x.Stride;

            // Handle negative increments as in BLAS reference code
            int ix = x.BlasOffset(n);
            using (WL xHandle = BM.O<Complex<float>>(x))
            {
                return GSB.O(n, WL.O(xHandle), ix, incx);
            }
        }

        /// <summary>
        /// Returns a float one-norm of a complex vector. There is no empty-vector guard, so n goes
        /// to the call as given.
        /// </summary>
        public override float RealOneNorm(int n,
            ArraySlice<Complex<float>> x)
        {

            int incx = x.Stride;

            // Handle negative increments as in BLAS reference code
            int ix = x.BlasOffset(n);
            using (WL xHandle = BM.O<Complex<float>>(x))
            {
                return GSB.Z(n, WL.O(xHandle), ix, incx);
            }
        }

        /// <summary>
        /// Complex version of the absolute-maximum search. Unlike the real version, it returns 0
        /// for an empty vector before opening a handle.
        /// </summary>
        public override int AbsoluteMaxIndex(int n,
            ArraySlice<Complex<float>> x)
        {
            if (n == 0) return 0;

            int incx = Math.Abs(x.Stride);

            // Handle negative increments as in BLAS reference code
            int ix = x.BlasOffset(n);
            int idx;
            using (WL xHandle = BM.O<Complex<float>>(x))
            {
                // As in the real overload, the scan runs forward through memory using the absolute
                // stride and yields a one-based index.
                idx = GSB.fx(n, WL.O(xHandle), ix, incx);
            }

            // The mapping is the same as the real case. With n = 4 and idx = 4 the result is 0 for
            // a negative stride and 3 for a positive one.
            if (x.Stride < 0)
            {
                return n - idx;
            }
            return idx - 1;
        }

        /// <summary>
        /// Applies a real rotation (c, s) to a pair of complex vectors. c and s are floats and pass
        /// through without conversion.
        /// </summary>
        public override void Rotate(int n,
            ArraySlice<Complex<float>> x,
            ArraySlice<Complex<float>> y,
            float c, float s)
        {
            if (n == 0) return;

            int incx = x.Stride;
            int incy = y.Stride;

            // Handle negative increments as in BLAS reference code
            int ix = x.BlasOffset(n);
            int iy = y.BlasOffset(n);
            using (WL xHandle = BM.O<Complex<float>>(x))
            using (WL yHandle = BM.O<Complex<float>>(y))
            {
                GSB.DB(n, WL.O(xHandle), ix, incx, WL.O(yHandle), iy, incy, c, s);
            }
        }

        #endregion

        #region Complex Level 2 BLAS

        /// <summary>
        /// Complex matrix-vector multiply-add. Returning early when either dimension is zero skips
        /// the handles and the call entirely.
        /// </summary>
        public override void MultiplyAndAddInPlace(
            TransposeOperation transA,
            int m, int n,
            Complex<float> alpha, Array2D<Complex<float>> a, ArraySlice<Complex<float>> x,
            Complex<float> beta, ArraySlice<Complex<float>> y)
        {
            if (n == 0 || m == 0) return;

            // This bool only chooses vector lengths. The operation code itself comes from tranChar
            // below, so a conjugate transpose gets its own character here, unlike in the real
            // overloads.
            bool transpose = transA == TransposeOperation.None ||
                transA == TransposeOperation.DontCare;
            int incx = x.Stride;
            int incy = y.Stride;
            int lda = a.LeadingDimension;

            // Convert complex to structure
            RSB calpha = RSB.Z(alpha);
            RSB cbeta = RSB.Z(beta);

            // If the enum's numeric order and the string's character order drift apart, the wrong
            // operation is requested and nothing here detects it.
            char ctrans = tranChar[(int)transA];

            // Handle negative increments as in BLAS reference code
            int ix = x.BlasOffset(transpose ? n : m);
            int iy = y.BlasOffset(transpose ? m : n);
            // Three handles are opened: on x, y and a, in that order. The using blocks release
            // them in reverse order.
            using (WL xHandle = BM.O<Complex<float>>(x))
            using (WL yHandle = BM.O<Complex<float>>(y))
            using (WL aHandle = BM.O<Complex<float>>(a))
            {
                GSB.O(
                    ctrans, m, n, calpha,
                    WL.O(aHandle), a.Offset, lda,
                    WL.O(xHandle), ix, incx,
                    cbeta,
                    WL.O(yHandle), iy, incy);
            }
        }

        /// <summary>
        /// Complex Hermitian matrix-vector multiply-add. Only the storageTriangle half of a is
        /// passed as significant, and x and y both have n elements.
        /// </summary>
        public override void HermitianMultiplyAndAddInPlace(
            MatrixTriangle storageTriangle, int n, Complex<float> alpha,
            Array2D<Complex<float>> a, ArraySlice<Complex<float>> x,
            Complex<float> beta, ArraySlice<Complex<float>> y)
        {
            if (n == 0) return;

            int lda = a.LeadingDimension;
            int incx = x.Stride;
            int incy = y.Stride;

            // Convert complex to structure
            RSB calpha = RSB.Z(alpha);
            RSB cbeta = RSB.Z(beta);

            char uplo = storageTriangle == MatrixTriangle.Upper ? 'U' : 'L';

            // Handle negative increments as in BLAS reference code
            int ix = x.BlasOffset(n);
            int iy = y.BlasOffset(n);
            using (WL xHandle = BM.O<Complex<float>>(x))
            using (WL yHandle = BM.O<Complex<float>>(y))
            using (WL aHandle = BM.O<Complex<float>>(a))
            {
                GSB.O(uplo, n, calpha,
                WL.O(aHandle), a.Offset, lda, WL.O(xHandle), ix, incx,
                cbeta, WL.O(yHandle), iy, incy);
            }
        }

        /// <summary>
        /// Complex triangular matrix-vector multiply in place in x. It returns early for n == 0,
        /// which the real overload does not do.
        /// </summary>
        public override void TriangularMultiplyInPlace(MatrixTriangle storageTriangle,
            TransposeOperation transA, MatrixDiagonal diag,
            int n, Array2D<Complex<float>> a, ArraySlice<Complex<float>> x)
        {
            if (n == 0) return;

            int lda = a.LeadingDimension;
            int incx = x.Stride;
            char uplo = storageTriangle == MatrixTriangle.Upper ? 'U' : 'L';
            // The transpose code comes from tranChar, so all four enum positions are forwarded as
            // distinct characters.
            char ctrans = tranChar[(int)transA];
            char cdiag = diag == MatrixDiagonal.NonUnit ? 'N' : 'U';

            using (WL xHandle = BM.O<Complex<float>>(x))
            using (WL aHandle = BM.O<Complex<float>>(a))
            {
                GSB.AB(uplo, ctrans, cdiag, n, WL.O(aHandle), a.Offset, lda,
                    WL.O(xHandle), x.BlasOffset(n), incx);
            }
        }

        /// <summary>
        /// Complex triangular solve in place in x. It has no n == 0 guard and no check of the
        /// diagonal.
        /// </summary>
        public override void TriangularSolveInPlace(MatrixTriangle storageTriangle,
            TransposeOperation transA, MatrixDiagonal diag,
            int n, Array2D<Complex<float>> a, ArraySlice<Complex<float>> x)
        {
            int lda = a.LeadingDimension;
            int incx = x.Stride;
            char uplo = storageTriangle == MatrixTriangle.Upper ? 'U' : 'L';
            char ctrans = tranChar[(int)transA];
            char cdiag = diag == MatrixDiagonal.NonUnit ? 'N' : 'U';

            using (WL xHandle = BM.O<Complex<float>>(x))
            using (WL aHandle = BM.O<Complex<float>>(a))
            {
                GSB.BB(uplo, ctrans, cdiag, n, WL.O(aHandle), a.Offset, lda,
                    WL.O(xHandle), x.BlasOffset(n), incx);
            }
        }

        /// <summary>
        /// Rank-one update of a from complex x (length m) and y (length n), written into a.
        /// </summary>
        public override void RankUpdate(int m, int n,
            Complex<float> alpha, ArraySlice<Complex<float>> x, ArraySlice<Complex<float>> y,
            Array2D<Complex<float>> a)
        {
            int lda = a.LeadingDimension;
            int incx = x.Stride;
            int incy = y.Stride;

            // Convert complex to structure
            RSB calpha = RSB.Z(alpha);

            // Handle negative increments as in BLAS reference code
            int ix = x.BlasOffset(m);
            int iy = y.BlasOffset(n);
            using (WL xHandle = BM.O<Complex<float>>(x))
            using (WL yHandle = BM.O<Complex<float>>(y))
            using (WL aHandle = BM.O<Complex<float>>(a))
            {
                // The argument list matches ConjugateRankUpdate exactly; only the routine differs
                // (GSB.O here, GSB.Z there).
                GSB.O(
                    m, n, calpha,
                    WL.O(xHandle), ix, incx,
                    WL.O(yHandle), iy, incy,
                    WL.O(aHandle), a.Offset, lda);
            }
        }

        /// <summary>
        /// Complex rank-one update of a that differs from RankUpdate only in the GSB routine
        /// called. Whether y is conjugated is left to that routine.
        /// </summary>
        public override void ConjugateRankUpdate(int m, int n,
            Complex<float> alpha, ArraySlice<Complex<float>> x, ArraySlice<Complex<float>> y,
            Array2D<Complex<float>> a)
        {
            int lda = a.LeadingDimension;
            int incx = x.Stride;
            int incy = y.Stride;

            // Convert complex to structure
            RSB calpha = RSB.Z(alpha);

            // Handle negative increments as in BLAS reference code
            int ix = x.BlasOffset(m);
            int iy = y.BlasOffset(n);
            using (WL xHandle = BM.O<Complex<float>>(x))
            using (WL yHandle = BM.O<Complex<float>>(y))
            using (WL aHandle = BM.O<Complex<float>>(a))
            {
                GSB.Z(
                    m, n, calpha,
                    WL.O(xHandle), ix, incx,
                    WL.O(yHandle), iy, incy,
                    WL.O(aHandle), a.Offset, lda);
            }
        }

        /// <summary>
        /// Hermitian rank-one update with a real alpha. Because alpha is a float, no RSB conversion
        /// is done.
        /// </summary>
        public override void HermitianRankUpdate(MatrixTriangle storageTriangle, int n, float alpha,
            ArraySlice<Complex<float>> x, Array2D<Complex<float>> a)
        {
            int lda = a.LeadingDimension;
            int incx = x.Stride;
            char uplo = storageTriangle == MatrixTriangle.Upper ? 'U' : 'L';

            // Handle negative increments as in BLAS reference code
            int ix = x.BlasOffset(n);
            using (WL xHandle = BM.O<Complex<float>>(x))
            using (WL aHandle = BM.O<Complex<float>>(a))
            {
                // Only the selected triangle of a is passed as the one to update. x has n elements
                // and starts at ix.
                GSB.Z(uplo, n, alpha, WL.O(xHandle), ix, incx, WL.O(aHandle), a.Offset, lda);
            }
        }

        /// <summary>
        /// Hermitian rank-two update, which takes a complex alpha, unlike the one-vector overload
        /// above.
        /// </summary>
        public override void HermitianRankUpdate(MatrixTriangle storageTriangle, int n,
            Complex<float> alpha,
            ArraySlice<Complex<float>> x,
            ArraySlice<Complex<float>> y,
            Array2D<Complex<float>> a)
        {
            int lda = a.LeadingDimension;
            int incx = x.Stride;
            int incy = y.Stride;

            // Convert complex to structure
            RSB calpha = RSB.Z(alpha);

            char uplo = storageTriangle == MatrixTriangle.Upper ? 'U' : 'L';

            // Handle negative increments as in BLAS reference code
            int ix = x.BlasOffset(n);
            int iy = y.BlasOffset(n);
            using (WL xHandle = BM.O<Complex<float>>(x))
            using (WL yHandle = BM.O<Complex<float>>(y))
            using (WL aHandle = BM.O<Complex<float>>(a))
            {
                GSB.O(
                    uplo, n, calpha, WL.O(xHandle), ix, incx, WL.O(yHandle), iy, incy,
                    WL.O(aHandle), a.Offset, lda);
            }
        }
        #endregion

        #region Complex Level 2 BLAS with band storage

        /// <summary>
        /// Complex triangular band matrix-vector multiply in place in x, with k off-diagonals in
        /// band storage.
        /// </summary>
        public override void BandTriangularMultiplyInPlace(
            MatrixTriangle uplo, TransposeOperation trans, MatrixDiagonal diag,
            int n, int k,
            Array2D<Complex<float>> a, ArraySlice<Complex<float>> x)
        {
            int lda = a.LeadingDimension;
            int incx = x.Stride;
            char cuplo = uplo == MatrixTriangle.Upper ? 'U' : 'L';
            char ctrans = tranChar[(int)trans];
            char cdiag = diag == MatrixDiagonal.NonUnit ? 'N' : 'U';

            using (WL xHandle = BM.O<Complex<float>>(x))
            using (WL aHandle = BM.O<Complex<float>>(a))
            {
                // The offset of x is computed inside the argument list, before the call but after
                // both handles are open.
                GSB.AB(cuplo, ctrans, cdiag, n, k, WL.O(aHandle), a.Offset, lda,
                    WL.O(xHandle), x.BlasOffset(n), incx);
            }
        }

        /// <summary>
        /// Complex triangular band solve, overwriting x with the solution. Its argument translation
        /// is identical to the band multiply above.
        /// </summary>
        public override void BandTriangularSolveInPlace(
            MatrixTriangle uplo, TransposeOperation trans, MatrixDiagonal diag,
            int n, int k,
            Array2D<Complex<float>> a, ArraySlice<Complex<float>> x)
        {
            int lda = a.LeadingDimension;
            int incx = x.Stride;
            char cuplo = uplo == MatrixTriangle.Upper ? 'U' : 'L';
            char ctrans = tranChar[(int)trans];
            char cdiag = diag == MatrixDiagonal.NonUnit ? 'N' : 'U';

            using (WL xHandle = BM.O<Complex<float>>(x))
            using (WL aHandle = BM.O<Complex<float>>(a))
            {
                GSB.BB(cuplo, ctrans, cdiag, n, k, WL.O(aHandle), a.Offset, lda,
                    WL.O(xHandle), x.BlasOffset(n), incx);
            }
        }

        #endregion

        #region Complex Level 3 BLAS

        /// <summary>
        /// Complex general matrix-matrix multiply-add into c. Each operand's transpose code comes
        /// independently from tranChar.
        /// </summary>
        public override void MultiplyAndAddInPlace(
            TransposeOperation transA, TransposeOperation transB,
            int m, int n, int k,
            Complex<float> alpha, Array2D<Complex<float>> a, Array2D<Complex<float>> b,
            Complex<float> beta, Array2D<Complex<float>> c)
        {
            int lda = a.LeadingDimension;
            int ldb = b.LeadingDimension;
            int ldc = c.LeadingDimension;
            char ctransA = tranChar[(int)transA];
            char ctransB = tranChar[(int)transB];

            // Convert complex to structure
            RSB complexAlpha = RSB.Z(alpha);
            RSB complexBeta = RSB.Z(beta);

            // All three matrices get handles, including c, which the call writes. The handles stay
            // open for exactly the duration of the call.
            using (WL aHandle = BM.O<Complex<float>>(a))
            using (WL bHandle = BM.O<Complex<float>>(b))
            using (WL cHandle = BM.O<Complex<float>>(c))
            {
                GSB.O(ctransA, ctransB, m, n, k, complexAlpha, WL.O(aHandle), a.Offset, lda,
                    WL.O(bHandle), b.Offset, ldb, complexBeta, WL.O(cHandle), c.Offset, ldc);
            }
        }

        /// <summary>
        /// Complex symmetric matrix multiply-add. The side and triangle codes are translated
        /// exactly as in the real overload.
        /// </summary>
        public override void SymmetricMultiplyAndAddInPlace(
            MatrixOperationSide side, MatrixTriangle storageTriangle, int m, int n,
            Complex<float> alpha, Array2D<Complex<float>> a, Array2D<Complex<float>> b,
            Complex<float> beta, Array2D<Complex<float>> c)
        {
            int lda = a.LeadingDimension;
            int ldb = b.LeadingDimension;
            int ldc = c.LeadingDimension;
            char cstorageTriangle = storageTriangle == MatrixTriangle.Upper ? 'U' : 'L';
            char cside = side == MatrixOperationSide.Left ? 'L' : 'R';

            // Convert complex to structure
            RSB complexAlpha = RSB.Z(alpha);
            RSB complexBeta = RSB.Z(beta);

            using (WL aHandle = BM.O<Complex<float>>(a))
            using (WL bHandle = BM.O<Complex<float>>(b))
            using (WL cHandle = BM.O<Complex<float>>(c))
            {
                GSB.O(
                    cside, cstorageTriangle, m, n, complexAlpha, WL.O(aHandle), a.Offset,
                    lda, WL.O(bHandle), b.Offset, ldb, complexBeta, WL.O(cHandle), c.Offset, ldc);
            }
        }

        /// <summary>
        /// Takes the same arguments as the complex symmetric overload and differs only in calling
        /// GSB.Z instead of GSB.O, so the Hermitian treatment depends on that routine.
        /// </summary>
        public override void HermitianMultiplyAndAddInPlace(
            MatrixOperationSide side, MatrixTriangle storageTriangle, int m, int n,
            Complex<float> alpha, Array2D<Complex<float>> a, Array2D<Complex<float>> b,
            Complex<float> beta, Array2D<Complex<float>> c)
        {
            int lda = a.LeadingDimension;
            int ldb = b.LeadingDimension;
            int ldc = c.LeadingDimension;
            char cstorageTriangle = storageTriangle == MatrixTriangle.Upper ? 'U' : 'L';
            char cside = side == MatrixOperationSide.Left ? 'L' : 'R';

            // Convert complex to structure
            RSB complexAlpha = RSB.Z(alpha);
            RSB complexBeta = RSB.Z(beta);

            using (WL aHandle = BM.O<Complex<float>>(a))
            using (WL bHandle = BM.O<Complex<float>>(b))
            using (WL cHandle = BM.O<Complex<float>>(c))
            {
                GSB.Z(
                    cside, cstorageTriangle, m, n, complexAlpha, WL.O(aHandle), a.Offset,
                    lda, WL.O(bHandle), b.Offset, ldb, complexBeta, WL.O(cHandle), c.Offset, ldc);
            }
        }

        /// <summary>
        /// Complex triangular matrix multiply, overwriting b. alpha is converted to RSB, and there
        /// is no beta.
        /// </summary>
        public override void TriangularMultiplyInPlace(
            MatrixOperationSide side, MatrixTriangle storageTriangle,
            TransposeOperation transA, MatrixDiagonal diag,
            int m, int n,
            Complex<float> alpha, Array2D<Complex<float>> a, Array2D<Complex<float>> b)
        {
            int lda = a.LeadingDimension;
            int ldb = b.LeadingDimension;
            char cstorageTriangle = storageTriangle == MatrixTriangle.Upper ? 'U' : 'L';
            char cside = side == MatrixOperationSide.Left ? 'L' : 'R';
            char ctranspose = tranChar[(int)transA];
            char cdiag = diag == MatrixDiagonal.NonUnit ? 'N' : 'U';

            // Convert complex to structure
            RSB complexAlpha = RSB.Z(alpha);

            using (WL aHandle = BM.O<Complex<float>>(a))
            using (WL bHandle = BM.O<Complex<float>>(b))
            {
                GSB.O(
                    cside, cstorageTriangle, ctranspose, cdiag,
                    m, n, complexAlpha, WL.O(aHandle), a.Offset, lda, WL.O(bHandle), b.Offset, ldb);
            }
        }

        /// <summary>
        /// Complex triangular solve with multiple right-hand sides in b, scaled by alpha. It has no
        /// check for a singular diagonal.
        /// </summary>
        public override void TriangularSolveInPlace(
            MatrixOperationSide side, MatrixTriangle storageTriangle,
            TransposeOperation transA, MatrixDiagonal diag,
            int m, int n,
            Complex<float> alpha, Array2D<Complex<float>> a, Array2D<Complex<float>> b)
        {
            int lda = a.LeadingDimension;
            int ldb = b.LeadingDimension;
            char cstorageTriangle = storageTriangle == MatrixTriangle.Upper ? 'U' : 'L';
            char cside = side == MatrixOperationSide.Left ? 'L' : 'R';
            char ctranspose = tranChar[(int)transA];
            char cdiag = diag == MatrixDiagonal.NonUnit ? 'N' : 'U';

            // Convert complex to structure
            RSB complexAlpha = RSB.Z(alpha);

            using (WL aHandle = BM.O<Complex<float>>(a))
            using (WL bHandle = BM.O<Complex<float>>(b))
            {
                GSB.Z(
                    cside, cstorageTriangle, ctranspose, cdiag,
                    m, n, complexAlpha, WL.O(aHandle), a.Offset, lda, WL.O(bHandle), b.Offset, ldb);
            }
        }

        /// <summary>
        /// Complex symmetric rank-k update of c. Here n2 holds c's leading dimension, not a second
        /// size.
        /// </summary>
        public override void SymmetricRankUpdate(
            MatrixTriangle storageTriangle, TransposeOperation trans, int n, int k,
            Complex<float> alpha, Array2D<Complex<float>> a,
            Complex<float> beta, Array2D<Complex<float>> c)
        {
            int lda = a.LeadingDimension;
            int n2 = c.LeadingDimension;
            char ctrans = tranChar[(int)trans];
            char cm = storageTriangle == MatrixTriangle.Upper ? 'U' : 'L';

            // Convert complex to structure
            RSB complexAlpha = RSB.Z(alpha);
            RSB complexBeta = RSB.Z(beta);

            using (WL aHandle = BM.O<Complex<float>>(a))
            using (WL cHandle = BM.O<Complex<float>>(c))
            {
                // Both alpha and beta are complex here, so both are converted. The Hermitian
                // variants below keep beta real.
                GSB.AB(
                    cm, ctrans, n, k,
                    complexAlpha, WL.O(aHandle), a.Offset, lda,
                    complexBeta, WL.O(cHandle), c.Offset, n2);
            }
        }

        /// <summary>
        /// Complex symmetric rank-2k update of c from a and b, with both scalars converted to RSB.
        /// </summary>
        public override void SymmetricRankUpdate(
            MatrixTriangle storageTriangle, TransposeOperation trans, int n, int k,
            Complex<float> alpha, Array2D<Complex<float>> a, Array2D<Complex<float>> b,
            Complex<float> beta, Array2D<Complex<float>> c)
        {
            int lda = a.LeadingDimension;
            int ldb = b.LeadingDimension;
            int ldc = c.LeadingDimension;
            char cstorage = storageTriangle == MatrixTriangle.Upper ? 'U' : 'L';
            char ctrans = tranChar[(int)trans];

            // Convert complex to structure
            RSB complexAlpha = RSB.Z(alpha);
            RSB complexBeta = RSB.Z(beta);

            using (WL aHandle = BM.O<Complex<float>>(a))
            using (WL bHandle = BM.O<Complex<float>>(b))
            using (WL cHandle = BM.O<Complex<float>>(c))
            {
                GSB.AB(
                    cstorage, ctrans, n, k,
                    complexAlpha, WL.O(aHandle), a.Offset, lda,
                    WL.O(bHandle), b.Offset, ldb,
                    complexBeta, WL.O(cHandle), c.Offset, ldc);
            }
        }

        /// <summary>
        /// Hermitian rank-k update, in which both alpha and beta are floats and go to the call
        /// unconverted. As in the symmetric overload, n2 is c's leading dimension.
        /// </summary>
        public override void HermitianRankUpdate(
            MatrixTriangle storageTriangle, TransposeOperation trans, int n, int k,
            float alpha, Array2D<Complex<float>> a,
            float beta, Array2D<Complex<float>> c)
        {
            int lda = a.LeadingDimension;
            int n2 = c.LeadingDimension;
            char ctrans = tranChar[(int)trans];
            char cm = storageTriangle == MatrixTriangle.Upper ? 'U' : 'L';
            using (WL aHandle = BM.O<Complex<float>>(a))
            using (WL cHandle = BM.O<Complex<float>>(c))
            {
                GSB.BB(
                    cm, ctrans, n, k,
                    alpha, WL.O(aHandle), a.Offset, lda,
                    beta, WL.O(cHandle), c.Offset, n2);
            }
        }

        /// <summary>
        /// Hermitian rank-2k update with a complex alpha but a real beta, so only alpha is
        /// converted.
        /// </summary>
        public override void HermitianRankUpdate(
            MatrixTriangle storageTriangle, TransposeOperation trans, int n, int k,
            Complex<float> alpha, Array2D<Complex<float>> a, Array2D<Complex<float>> b,
            float beta, Array2D<Complex<float>> c)
        {
            int lda = a.LeadingDimension;
            int ldb = b.LeadingDimension;
            int ldc = c.LeadingDimension;
            char cstorage = storageTriangle == MatrixTriangle.Upper ? 'U' : 'L';
            char ctrans = tranChar[(int)trans];

            // Convert complex to structure
            RSB complexAlpha = RSB.Z(alpha);

            using (WL aHandle = BM.O<Complex<float>>(a))
            using (WL bHandle = BM.O<Complex<float>>(b))
            using (WL cHandle = BM.O<Complex<float>>(c))
            {
                GSB.O(
                    cstorage, ctrans, n, k,
                    complexAlpha, WL.O(aHandle), a.Offset, lda,
                    WL.O(bHandle), b.Offset, ldb,
                    beta, WL.O(cHandle), c.Offset, ldc);
            }
        }
        #endregion

        #region Complex Level 2 with Band Storage

        /// <summary>
        /// Complex band matrix-vector multiply-add. Unlike its dense counterpart, it has no guard
        /// for m or n being zero.
        /// </summary>
        public override void BandMultiplyAndAddInPlace(
            TransposeOperation transA,
            int m, int n, int kl, int ku,
            Complex<float> alpha, Array2D<Complex<float>> a, ArraySlice<Complex<float>> x,
            Complex<float> beta, ArraySlice<Complex<float>> y)
        {
            bool transpose = transA == TransposeOperation.None ||
                transA == TransposeOperation.DontCare;
            int incx = x.Stride;
            int incy = y.Stride;
            int lda = a.LeadingDimension;

            // Convert complex to structure
            RSB calpha = RSB.Z(alpha);
            RSB cbeta = RSB.Z(beta);

            char ctrans = tranChar[(int)transA];

            // Handle negative increments as in BLAS reference code
            int ix = x.BlasOffset(transpose ? n : m);
            int iy = y.BlasOffset(transpose ? m : n);
            using (WL xHandle = BM.O<Complex<float>>(x))
            using (WL yHandle = BM.O<Complex<float>>(y))
            using (WL aHandle = BM.O<Complex<float>>(a))
            {
                GSB.Z(
                    ctrans, m, n, kl, ku, calpha,
                    WL.O(aHandle), a.Offset, lda,
                    WL.O(xHandle), ix, incx,
                    cbeta,
                    WL.O(yHandle), iy, incy);
            }
        }
        #endregion

        #region Norms

        /// <summary>
        /// Real general matrix norm. The norm kind is chosen by indexing normChar, so an unexpected
        /// enum value throws before the call.
        /// </summary>
        public override float FullMatrixNorm(MatrixNorm norm, int m, int n, Array2D<float> a)
        {
            int lda = a.LeadingDimension;
            char cnorm = normChar[(int)norm];

            using (WL aHandle = BM.O<float>(a))
            {
                // The call receives a.Values directly; the handle opened above is not among its
                // arguments.
                return GSB.O(cnorm, m, n, a.Values, a.Offset, lda);
            }
        }

        /// <summary>
        /// Real triangular matrix norm. Both m and n are passed, so the stored region is described
        /// by two sizes rather than one.
        /// </summary>
        public override float TriangularMatrixNorm(MatrixNorm norm,
            MatrixTriangle storedTriangle, MatrixDiagonal diag, int m, int n, Array2D<float> a)
        {
            int lda = a.LeadingDimension;
            char cuplo = storedTriangle == MatrixTriangle.Upper ? 'U' : 'L';
            char cdiag = diag == MatrixDiagonal.NonUnit ? 'N' : 'U';
            char cnorm = normChar[(int)norm];

            // No handle is opened here, and the real backing array goes straight to the call.
            return GSB.AB(
                cnorm, cuplo, cdiag, m, n, a.Values, a.Offset, lda);
        }

        /// <summary>
        /// Real symmetric matrix norm. The matrix is n by n, and only the storageTriangle half is
        /// passed as significant.
        /// </summary>
        public override float SymmetricMatrixNorm(MatrixNorm norm,
            MatrixTriangle storageTriangle, int n, Array2D<float> a)
        {
            int lda = a.LeadingDimension;
            char cuplo = storageTriangle == MatrixTriangle.Upper ? 'U' : 'L';
            char cnorm = normChar[(int)norm];
            return GSB.BB(cnorm, cuplo, n, a.Values, a.Offset, lda);
        }

        #endregion

        #region Matrix Copy

        /// <summary>
        /// Copies all or part of a real matrix into another real matrix.
        /// </summary>
        /// <param name="storageTriangle">Specifies whether to copy the entire matrix, or only the upper or lower triangle.</param>
        /// <param name="m">Specifies the number of rows of the matrix <b>a</b>.</param>
        /// <param name="n">Specifies the number of columns of the matrix <b>a</b>.</param>
        /// <param name="a">Specifies the source matrix.</param>
        /// <param name="b">Specifies the destination matrix.</param>
        public override void Copy(MatrixTriangle storageTriangle, int m, int n, Array2D<float> a, Array2D<float> b)
        {
            // Unlike the other methods, a third code 'B' is used: every value other than Upper and
            // Lower maps to it.
            char uplo;
            switch (storageTriangle)
            {
                case MatrixTriangle.Upper:
                    uplo = 'U';
                    break;
                case MatrixTriangle.Lower:
                    uplo = 'L';
                    break;
                default:
                    uplo = 'B';
                    break;
            }
            int lda = a.LeadingDimension;
            int ldb = b.LeadingDimension;
            // Source and destination each have their own offset and leading dimension, so they may
            // differ in layout as long as both hold an m by n region.
            GSB.CB(uplo, m, n, a.Values, a.Offset, lda, b.Values, b.Offset, ldb);
        }

        /// <summary>
        /// Complex general matrix norm, returned as a float. Here the handle's array, not a.Values,
        /// is what the call receives.
        /// </summary>
        public override float FullMatrixNorm(MatrixNorm norm, int m, int n, Array2D<Complex<float>> a)
        {
            int lda = a.LeadingDimension;
            char cnorm = normChar[(int)norm];

            using (WL aHandle = BM.O<Complex<float>>(a))
            {
                return GSB.O(cnorm, m, n, WL.O(aHandle), a.Offset, lda);
            }
        }

        /// <summary>
        /// Complex triangular matrix norm with the same translation of triangle, diagonal and norm
        /// codes as the real overload.
        /// </summary>
        public override float TriangularMatrixNorm(MatrixNorm norm,
            MatrixTriangle storageTriangle, MatrixDiagonal diag, int m, int n, Array2D<Complex<float>> a)
        {
            int lda = a.LeadingDimension;
            char cstorageTriangle = storageTriangle == MatrixTriangle.Upper ? 'U' : 'L';
            char cdiag = diag == MatrixDiagonal.NonUnit ? 'N' : 'U';
            char cnorm = normChar[(int)norm];

            using (WL aHandle = BM.O<Complex<float>>(a))
            {
                return GSB.AB(
                    cnorm, cstorageTriangle, cdiag, m, n, WL.O(aHandle), a.Offset, lda);
            }
        }

        /// <summary>
        /// Complex symmetric matrix norm over the n by n matrix, reading only the named triangle.
        /// </summary>
        public override float SymmetricMatrixNorm(MatrixNorm norm,
            MatrixTriangle storageTriangle, int n, Array2D<Complex<float>> a)
        {
            int lda = a.LeadingDimension;
            char cstorageTriangle = storageTriangle == MatrixTriangle.Upper ? 'U' : 'L';
            char cnorm = normChar[(int)norm];
            using (WL aHandle = BM.O<Complex<float>>(a))
            {
                return GSB.BB(cnorm, cstorageTriangle, n, WL.O(aHandle), a.Offset, lda);
            }
        }

        /// <summary>
        /// Takes the same arguments as the complex symmetric norm and differs only in calling
        /// GSB.CB instead of GSB.BB.
        /// </summary>
        public override float HermitianMatrixNorm(MatrixNorm norm,
            MatrixTriangle storageTriangle, int n, Array2D<Complex<float>> a)
        {
            int lda = a.LeadingDimension;
            char cstorageTriangle = storageTriangle == MatrixTriangle.Upper ? 'U' : 'L';
            char cnorm = normChar[(int)norm];
            using (WL aHandle = BM.O<Complex<float>>(a))
            {
                return GSB.CB(cnorm, cstorageTriangle, n, WL.O(aHandle), a.Offset, lda);
            }
        }

        /// <summary>
        /// Complex copy of all of the matrix or one triangle of it. Upper and Lower select a
        /// triangle, and any other value gives 'B'.
        /// </summary>
        public override void Copy(MatrixTriangle storageTriangle, int m, int n, Array2D<Complex<float>> a, Array2D<Complex<float>> b)
        {
            char cstorageType;
            switch (storageTriangle)
            {
                case MatrixTriangle.Upper:
                    cstorageType = 'U';
                    break;
                case MatrixTriangle.Lower:
                    cstorageType = 'L';
                    break;
                default:
                    cstorageType = 'B';
                    break;
            }
            int lda = a.LeadingDimension;
            int ldb = b.LeadingDimension;
            using (WL aHandle = BM.O<Complex<float>>(a))
            using (WL bHandle = BM.O<Complex<float>>(b))
            {
                // Both handles stay open during the call. b is written through its handle, and a
                // is only read.
                GSB.DB(cstorageType, m, n, WL.O(aHandle), a.Offset, lda, WL.O(bHandle), b.Offset, ldb);
            }
        }

        #endregion
    }

}
