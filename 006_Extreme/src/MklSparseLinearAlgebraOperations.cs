#region Using directives

using System;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Implementation;
using Extreme.Providers;
using Extreme.Providers.InteropServices;
using Extreme.Providers.Mkl;
using MatrixStructure = Extreme.Mathematics.LinearAlgebra.MatrixStructure;

#endregion

namespace Extreme {
    /// <content>
    /// Provides sparse linear algebra operations based on the Intel Math Kernel Library.
    /// </content>
    internal class MklSparseLinearAlgebraOperations : SparseLinearAlgebraOperations {
        /// <summary>
        /// Initializes a new instance of the <see cref="MklSparseLinearAlgebraOperations"/> class.
        /// </summary>
        public MklSparseLinearAlgebraOperations()
            : base() {
        }

        /// <summary>
        /// Gets the name of the current implementation.
        /// </summary>
        /// <value>
        /// A string containing the provider name as returned by <see cref="MklProvider.ToString"/>.
        /// </value>
        public override string Name {
            // This matches MklProvider.ToString, so the sparse operations report the same name as
            // their provider.
            get { return MklRuntime.GetMklVersionStringManaged(); }
        }

        /// <summary>
        /// Gets the platform on which a provider relies to do its work.
        /// </summary>
        /// <remarks>
        /// This implementation always returns the value <see cref="Platform.Native"/>.
        /// </remarks>
        public override Platform Platform {
            get { return Platform.Native; }
        }

        /// <summary>
        /// Gets or sets the maximum number of concurrent threads this provider uses.
        /// </summary>
        public override int MaxDegreeOfParallelism {
            get {
                // Sparse operations take their thread count from the BLAS domain. It is shared
                // with anything else that reads or sets that domain.
                return MklRuntime.GetMaxDegreeOfParallelism(MklDomain.Blas);
            }
            set {
                // Setting this also changes the thread count for every other caller using the BLAS
                // domain.
                MklRuntime.SetMaxDegreeOfParallelism(MklDomain.Blas, value);
            }
        }

        /// <summary>
        /// Returns the values of the slice as a contiguous array, allocating a new array with
        /// the specified number of elements and copying the elements if the stride is not 1.
        /// </summary>
        private static double[] CreateArray(int n, ArraySlice<double> slice, out int offset) {
            // With unit stride the caller's own array is returned along with its offset. The
            // native call then reads and writes the caller's storage directly, and no copy back is
            // needed.
            if (slice.Stride == 1) {
                offset = slice.Offset;
                return slice.Values;
            } else {
                // With any other stride, n elements are gathered into a new dense array that
                // starts at 0. For example, offset 2 and stride 3 with n = 4 reads indices 2, 5, 8
                // and 11 into result[0..3].
                var result = new double[n];
                MklWrapper.Copy(n, slice.Values, slice.Offset, slice.Stride, result, 0, 1);
                offset = 0;
                return result;
            }
        }

        /// <summary>
        /// Returns the values of the slice as a contiguous array, allocating a new array with
        /// the specified number of elements and copying the elements if the stride is not 1.
        /// </summary>
        private static Complex<double>[] CreateArray(int n, ArraySlice<Complex<double>> slice, out int offset) {
            // With unit stride the caller's array is returned as is, so results written by native
            // code need no copy back.
            if (slice.Stride == 1) {
                offset = slice.Offset;
                return slice.Values;
            } else {
                var result = new Complex<double>[n];
                // Both arrays stay pinned for the copy because the native routine receives raw
                // addresses. The pins are released as soon as the copy ends.
                using (var pinnedSrc = slice.Pin())
                using (var pinnedDst = result.Pin()) {
                    MklWrapper.Copy(n, PinnedArray.GetAddress(pinnedSrc), slice.Offset, slice.Stride,
                        PinnedArray.GetAddress(pinnedDst), 0, 1);
                }
                offset = 0;
                return result;
            }
        }
        /// <summary>
        /// Copies the elements from the array to the slice.
        /// </summary>
        private static void CopyTo(ArraySlice<double> slice, double[] array) {
            // Unit stride means the buffer is the slice's own array and already holds the result.
            // Otherwise array.Length elements are scattered back, which equals the n used in
            // CreateArray.
            if (slice.Stride != 1) {
                MklWrapper.Copy(array.Length, array, 0, 1, slice.Values, slice.Offset, slice.Stride);
            }
        }

        /// <summary>
        /// Copies the elements from the array to the slice.
        /// </summary>
        private static void CopyTo(ArraySlice<Complex<double>> slice, Complex<double>[] array) {
            if (slice.Stride != 1) {
                // Both arrays are pinned only for the duration of the scatter, since the native
                // copy works on addresses.
                using (var pinnedSrc = array.Pin())
                using (var pinnedDst = slice.Pin()) {
                    MklWrapper.Copy(array.Length, PinnedArray.GetAddress(pinnedSrc), 0, 1,
                        PinnedArray.GetAddress(pinnedDst), slice.Offset, slice.Stride);
                }
            }
        }

        /// <summary>
        /// Performs the gather operation.
        /// </summary>
        public override void Gather(int n, ArraySlice<double> y, Array1D<double> x, Array1D<int> indx) {
            // Only y takes a stride. x and indx are read as contiguous arrays from their offsets.
            MklWrapper.Gather(n, y.Values, y.Offset, y.Stride,
                x.Values, x.Offset, indx.Values, indx.Offset);
        }

        /// <summary>
        /// Performs the gather and zero operation.
        /// </summary>
        public override void GatherAndZero(int n, ArraySlice<double> y, Array1D<double> x, Array1D<int> indx) {
            // As with Gather, y's stride is honored while x and indx are read contiguously.
            MklWrapper.GatherAndZero(n, y.Values, y.Offset, y.Stride,
                x.Values, x.Offset, indx.Values, indx.Offset);
        }

        /// <summary>
        /// Computes the dot product of a sparse vector and a dense vector.
        /// </summary>
        public override double DotProduct(int n, Array1D<double> x, Array1D<int> indx, ArraySlice<double> y) {
            // The dot product is not routed to native code and uses the inherited managed
            // implementation.
            return base.DotProduct(n, x, indx, y);
        }

        /// <summary>
        /// Multiplies a sparse matrix by a dense vector and adds the result in place.
        /// </summary>
        public override void MultiplyAndAddInPlace(TransposeOperation transA,
            int m, int k, double alpha, 
            MatrixStructure structure, MatrixTriangle storedTriangle,
            MatrixDiagonal matrixDiagonal,
            double[] a, int[] aRows, int[] aPointerB, int[] aPointerE,
            ArraySlice<double> x, double beta, ArraySlice<double> y) {
            // Allocate local storage if required.
            int xoffset, yoffset;
            // The length of x is whichever of m or k the transpose option selects. y in the next
            // line gets the other dimension, so a transposed call swaps which one each vector
            // uses.
            var xx = CreateArray(transA.TimesDimensionOf(m, k), x, out xoffset);
            // y is also an input, because beta scales its existing contents. A strided y therefore
            // has to be copied in before the call, not just allocated.
            var yy = CreateArray(transA.TimesDimensionOf(k, m), y, out yoffset);
            // Call the actual method.
            MklWrapper.MultiplyAndAddInPlace((IntPtr)0, transA.Convert(), m, k,
                alpha, structure.Convert(), storedTriangle.Convert(), matrixDiagonal.Convert(),
                a, aRows, aPointerB, aPointerE, xx, xoffset,
                beta, yy, yoffset);
            // Copy result if necessary
            CopyTo(y, yy);
        }

        /// <summary>
        /// Solves a sparse triangular system with a dense right-hand side vector.
        /// </summary>
        public override void TriangularSolve(TransposeOperation transA,
            int m, double alpha,
            MatrixStructure structure, MatrixTriangle storedTriangle,
            MatrixDiagonal matrixDiagonal,
            double[] a, int[] aRows, int[] aPointerB, int[] aPointerE,
            ArraySlice<double> x, ArraySlice<double> y) {
            // Allocate local storage if required.
            int xoffset, yoffset;
            // For the triangular solve both vectors have length m, whatever the transpose option.
            var xx = CreateArray(m, x, out xoffset);
            var yy = CreateArray(m, y, out yoffset);
            // Call the actual method.
            MklWrapper.TriangularSolve((IntPtr)0, transA.Convert(), m,
                alpha, structure.Convert(), storedTriangle.Convert(), matrixDiagonal.Convert(),
                a, aRows, aPointerB, aPointerE, xx, xoffset, yy, yoffset);
            // Copy result if necessary
            CopyTo(y, yy);
        }

        /// <summary>
        /// Matrix right-hand sides are passed directly with their leading dimensions. No dense copy
        /// is made, so the layout of b and c is taken as is.
        /// </summary>
        public override void TriangularSolve(TransposeOperation transA,
            int m, int n, double alpha, MatrixStructure structure,
            MatrixTriangle storedTriangle, MatrixDiagonal matrixDiagonal,
            double[] a, int[] aRows, int[] aPointerB, int[] aPointerE,
            Array2D<double> b, Array2D<double> c) {
            // Results are written straight into c's storage at its offset and leading dimension.
            MklWrapper.TriangularSolveInPlace((IntPtr)0, transA.Convert(), m, n,
                alpha, structure.Convert(), storedTriangle.Convert(), matrixDiagonal.Convert(),
                a, aRows, aPointerB, aPointerE, b.Values, b.Offset, b.LeadingDimension, 
                c.Values, c.Offset, c.LeadingDimension);
        }
        /// <summary>
        /// The dense matrices go to native code without copying. Their offset and leading dimension
        /// describe the layout, and beta scales c's existing contents.
        /// </summary>
        public override void MultiplyAndAddInPlace(TransposeOperation transA, 
            int m, int n, int k, double alpha, 
            MatrixStructure structure, MatrixTriangle storedTriangle,
            MatrixDiagonal matrixDiagonal,
            double[] a, int[] aRows, int[] aPointerB, int[] aPointerE,
            Array2D<double> b, double beta, Array2D<double> c) {
            MklWrapper.MultiplyAndAddInPlace((IntPtr)0, transA.Convert(), m, n,
                k, alpha, structure.Convert(), storedTriangle.Convert(), matrixDiagonal.Convert(),
                a, aRows, aPointerB, aPointerE, b.Values, b.Offset, b.LeadingDimension, 
                beta, c.Values, c.Offset, c.LeadingDimension);
        }
        /// <summary>
        /// Performs the gather operation.
        /// </summary>
        public override void Gather(int n, ArraySlice<Complex<double>> y, Array1D<Complex<double>> x, Array1D<int> indx) {
            // Complex arrays are passed as raw addresses, so x and y stay pinned until the native
            // gather returns.
            using (var pinnedX = x.Pin())
            using (var pinnedY = y.Pin()) {
                MklWrapper.Gather(n, PinnedArray.GetAddress(pinnedY), y.Offset, y.Stride,
                    PinnedArray.GetAddress(pinnedX), x.Offset, indx.Values, indx.Offset);
            }
        }

        /// <summary>
        /// Performs the gather and zero operation.
        /// </summary>
        public override void GatherAndZero(int n, ArraySlice<Complex<double>> y, Array1D<Complex<double>> x, Array1D<int> indx) {
            // Both arrays are pinned for the native call because it writes through y's address.
            // The name suggests it also zeroes the gathered positions of x, which is written
            // through its address too.
            using (var pinnedX = x.Pin())
            using (var pinnedY = y.Pin()) {
                MklWrapper.GatherAndZero(n, PinnedArray.GetAddress(pinnedY), y.Offset, y.Stride,
                    PinnedArray.GetAddress(pinnedX), x.Offset, indx.Values, indx.Offset);
            }
        }

        /// <summary>
        /// Computes the dot product of a sparse vector and a dense vector.
        /// </summary>
        public override Complex<double> DotProduct(int n, Array1D<Complex<double>> x, Array1D<int> indx, ArraySlice<Complex<double>> y) {
            // The complex dot product also uses the inherited managed implementation.
            return base.DotProduct(n, x, indx, y);
        }
        
        /// <summary>
        /// Multiplies a sparse matrix by a dense vector and adds the result in place.
        /// </summary>
        public override void MultiplyAndAddInPlace(TransposeOperation transA, 
            int m, int k, Complex<double> alpha,
            MatrixStructure structure, MatrixTriangle storedTriangle,
            MatrixDiagonal matrixDiagonal,
            Complex<double>[] a, int[] aRows, int[] aPointerB, int[] aPointerE,
            ArraySlice<Complex<double>> x, Complex<double> beta, ArraySlice<Complex<double>> y) {
            // Allocate local storage if required.
            int xoffset, yoffset;
            // x and y take the m or k length chosen by transA, as in the real overload. y is
            // copied in because beta reads its current values.
            var xx = CreateArray(transA.TimesDimensionOf(m, k), x, out xoffset);
            var yy = CreateArray(transA.TimesDimensionOf(k, m), y, out yoffset);
            // Call the actual method.
            using (var pinnedA = a.Pin())
            using (var pinnedX = xx.Pin())
            using (var pinnedY = yy.Pin()) {
                MklWrapper.MultiplyAndAddInPlace((IntPtr)0, transA.Convert(), m, k,
                    alpha.Convert(), structure.Convert(), storedTriangle.Convert(), 
                    matrixDiagonal.Convert(),
                    PinnedArray.GetAddress(pinnedA), aRows, aPointerB, aPointerE, PinnedArray.GetAddress(pinnedX), xoffset,
                    beta.Convert(), PinnedArray.GetAddress(pinnedY), yoffset);
            }
            // Copy result if necessary
            CopyTo(y, yy);
        }

        /// <summary>
        /// This is the complex triangular solve on vectors. Both vectors have length m, and strided
        /// slices go through dense buffers that are copied back afterwards.
        /// </summary>
        public override void TriangularSolve(TransposeOperation transA,
            int m, Complex<double> alpha,
            MatrixStructure structure, MatrixTriangle storedTriangle,
            MatrixDiagonal matrixDiagonal,
            Complex<double>[] a, int[] aRows, int[] aPointerB, int[] aPointerE,
            ArraySlice<Complex<double>> x, ArraySlice<Complex<double>> y) {
            // Allocate local storage if required.
            int xoffset, yoffset;
            // A strided x is gathered into a new dense buffer at offset 0. A unit-stride x is used
            // in place.
            var xx = CreateArray(m, x, out xoffset);
            var yy = CreateArray(m, y, out yoffset);
            // Call the actual method.
            using (var pinnedA = a.Pin())
            using (var pinnedX = xx.Pin())
            using (var pinnedY = yy.Pin()) {
                // The native solve writes into yy. That is y's own array when y has unit stride,
                // and a temporary one otherwise.
                MklWrapper.TriangularSolve((IntPtr)0, transA.Convert(), m,
                    alpha.Convert(), structure.Convert(), storedTriangle.Convert(),
                    matrixDiagonal.Convert(),
                    PinnedArray.GetAddress(pinnedA), aRows, aPointerB, aPointerE, 
                    PinnedArray.GetAddress(pinnedX), xoffset, PinnedArray.GetAddress(pinnedY), yoffset);
            }
            // Copy result if necessary
            CopyTo(y, yy);
        }

        /// <summary>
        /// This is the complex triangular solve with matrix right-hand sides. The matrices are
        /// pinned and passed by offset and leading dimension, with no copies.
        /// </summary>
        public override void TriangularSolve(TransposeOperation transA,
            int m, int n, Complex<double> alpha, MatrixStructure structure,
            MatrixTriangle storedTriangle, MatrixDiagonal matrixDiagonal,
            Complex<double>[] a, int[] aRows, int[] aPointerB, int[] aPointerE,
            Array2D<Complex<double>> b, Array2D<Complex<double>> c) {
            // All three arrays must stay pinned until the native call returns because only their
            // addresses are passed.
            using (var pinnedA = a.Pin())
            using (var pinnedB = b.Pin())
            using (var pinnedC = c.Pin()) {
                MklWrapper.TriangularSolveInPlace((IntPtr)0, transA.Convert(), m, n,
                    alpha.Convert(), structure.Convert(), storedTriangle.Convert(),
                    matrixDiagonal.Convert(),
                    PinnedArray.GetAddress(pinnedA), aRows, aPointerB, aPointerE,
                    PinnedArray.GetAddress(pinnedB), b.Offset, b.LeadingDimension, 
                    PinnedArray.GetAddress(pinnedC), c.Offset, c.LeadingDimension);
            }
        }

        /// <summary>
        /// This is the complex sparse-times-dense matrix product. c is updated in place through its
        /// pinned address, with beta applied to its existing values.
        /// </summary>
        public override void MultiplyAndAddInPlace(TransposeOperation transA, 
            int m, int n, int k, Complex<double> alpha,
            MatrixStructure structure, MatrixTriangle storedTriangle,
            MatrixDiagonal matrixDiagonal, Complex<double>[] a, int[] aRows, int[] aPointerB, int[] aPointerE,
            Array2D<Complex<double>> b, Complex<double> beta, Array2D<Complex<double>> c) {
            // All three arrays are pinned together, since the native routine holds their addresses
            // for the whole call.
            using (var pinnedA = a.Pin())
            using (var pinnedB = b.Pin())
            using (var pinnedC = c.Pin()) {
                MklWrapper.MultiplyAndAddInPlace((IntPtr)0, transA.Convert(), m, n,
                    k, alpha.Convert(), structure.Convert(), storedTriangle.Convert(),
                    matrixDiagonal.Convert(),
                    PinnedArray.GetAddress(pinnedA), aRows, aPointerB, aPointerE, 
                    PinnedArray.GetAddress(pinnedB), b.Offset, b.LeadingDimension,
                    beta.Convert(), PinnedArray.GetAddress(pinnedC), c.Offset, c.LeadingDimension);
            }
        }
    }
}
