using System;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra.Implementation;
using Extreme.Providers.Mkl;
using MatrixStructure = Extreme.Mathematics.LinearAlgebra.MatrixStructure;

namespace Extreme
{
    /// <summary>
    /// Class based on Intel's Math Kernel Library (MKL).
    /// </summary>
    internal class MklSparseLinearAlgebraOperationsOfSingle :
        Extreme.Mathematics.LinearAlgebra.Implementation.SparseLinearAlgebraOperationsOfSingle
    {
        /// <summary>
        /// Constructs a new instance of this class.
        /// </summary>
        public MklSparseLinearAlgebraOperationsOfSingle()
        {
        }

        /// <summary>
        /// Gets the name of this mathematical operations provider.
        /// </summary>
        public override string Name
        {
            // The name is reported by the native library, so it is the same for every operations
            // class backed by it.
            get { return Mkl.GetName(); }
        }

        /// <summary>
        /// Gets the expected platform on which this provider assembly will run.
        /// </summary>
        public override Providers.Platform Platform
        {
            // The platform is fixed to 64-bit regardless of the process the code actually runs in.
            get { return Providers.Platform.x86_64; }
        }

        /// <summary>
        /// Gets or sets the maximum degree of parallelism of the provider.
        /// </summary>
        /// <value>
        /// The maximum degree of parallelism.
        /// </value>
        /// <remarks>
        /// <para>
        /// Value of <see cref="Environment.ProcessorCount"/> means that it will use 
        /// all available logical cores. 
        /// </para>
        /// <para>
        /// The operations that support parallelism are the vectorized
        /// mathematical functions, norms, and the level 3 BLAS routines
        /// (matrix-matrix multiplications).
        /// </para>
        /// </remarks>
        public override int MaxDegreeOfParallelism
        {
            get
            {
                // Parallelism is read from the BLAS domain of the native library, so it is shared
                // with every other component using that domain.
                return Mkl.GetMaxThreads(MklDomain.Blas);
            }

            set
            {
                // Changing this changes the BLAS thread count for the whole process, not just for
                // sparse operations.
                Mkl.SetMaxThreads(MklDomain.Blas, value);
            }
        }

        /// <summary>
        /// Returns an array with unit stride that contains the elements of an array slice.
        /// </summary>
        /// <param name="length">The number of elements.</param>
        /// <param name="values">The array slice.</param>
        /// <param name="offset">On output, the offset of the first element in the returned array.</param>
        private static float[] ArrayClone(int length, ArraySlice<float> values, out int offset)
        {
            // With unit stride the caller's own array is returned, not a copy. Writes by the
            // native routine then land directly in the caller's storage, and the copy-back step is
            // skipped.
            if (values.Stride == 1)
            {
                // The returned offset must be the slice's offset, because the shared array still
                // contains elements before the slice.
                offset = values.Offset;
                return values.Values;
            }
            // The strided elements are packed densely into a new array of exactly length elements,
            // starting at index 0. For example, stride 3 and length 4 read source indices offset,
            // offset+3, offset+6 and offset+9.
            float[] copy = new float[length];
            MklRoutines.Copy(length, values.Values, values.Offset, values.Stride, copy, 0, 1);
            // The packed copy always starts at index 0, regardless of the source offset.
            offset = 0;
            return copy;
        }

        /// <summary>
        /// Returns an array with unit stride that contains the elements of a complex array slice.
        /// </summary>
        /// <param name="length">The number of elements.</param>
        /// <param name="values">The array slice.</param>
        /// <param name="offset">On output, the offset of the first element in the returned array.</param>
        private static Complex<float>[] ArrayClone(int length, ArraySlice<Complex<float>> values, out int offset)
        {
            // Same rule as the real overload: unit stride shares the caller's array and offset
            // instead of copying.
            if (values.Stride == 1)
            {
                offset = values.Offset;
                return values.Values;
            }
            Complex<float>[] copy = new Complex<float>[length];
            // Complex arrays are pinned before copying, so the native copy works on fixed
            // addresses. The using blocks unpin them even if the copy throws.
            using (var pv = MklArray.Create(values))
            using (var pc = MklArray.Create(copy))
            {
                // The offset and stride are counted in complex elements, and the destination is
                // packed from index 0.
                MklRoutines.Copy(length, PinnedArray.GetPointer(pv), values.Offset, values.Stride,
                    PinnedArray.GetPointer(pc), 0, 1);
            }
            offset = 0;
            return copy;
        }

        /// <summary>
        /// Copies the elements of a work array back into an array slice
        /// when the slice does not have unit stride.
        /// </summary>
        /// <param name="destination">The array slice.</param>
        /// <param name="values">The work array.</param>
        private static void ArrayCopyBack(ArraySlice<float> destination, float[] values)
        {
            // The unit-stride case needs no copy, because ArrayClone handed out the caller's own
            // array and the native routine already wrote into it.
            if (destination.Stride != 1)
            {
                // All of the work array is scattered back, so its length must equal the number of
                // destination elements. ArrayClone guarantees this by allocating exactly length
                // elements.
                MklRoutines.Copy(values.Length, values, 0, 1,
                    destination.Values, destination.Offset, destination.Stride);
            }
        }

        /// <summary>
        /// Copies the elements of a complex work array back into an array slice
        /// when the slice does not have unit stride.
        /// </summary>
        /// <param name="destination">The array slice.</param>
        /// <param name="values">The work array.</param>
        private static void ArrayCopyBack(ArraySlice<Complex<float>> destination, Complex<float>[] values)
        {
            // As in the real overload, unit stride means the results were written in place, so
            // nothing is copied.
            if (destination.Stride != 1)
            {
                // Both arrays are pinned for the duration of the native copy and released when the
                // block ends.
                using (var pv = MklArray.Create(values))
                using (var pd = MklArray.Create(destination))
                {
                    MklRoutines.Copy(values.Length, PinnedArray.GetPointer(pv), 0, 1,
                        PinnedArray.GetPointer(pd), destination.Offset, destination.Stride);
                }
            }
        }

        ///<summary>
        /// Transfers the nonzero components of a vector into a full-storage vector panel.
        ///</summary>
        ///<param name="n">The length of the vector</param>
        ///<param name="y">The destination vector panel.</param>
        ///<param name="x">The sparse vector.</param>
        ///<param name="indx">The indices of the vector.</param>
        public override void Gather(
            int n, ArraySlice<float> y, Array1D<float> x, Array1D<int> indx)
        {
            // The stride applies to y only. The values of x and the indices of indx are read
            // contiguously from their offsets.
            MklRoutines.Gthr(n, y.Values, y.Offset, y.Stride,
                x.Values, x.Offset, indx.Values, indx.Offset);
        }

        ///<summary>
        /// Transfers the nonzero components of a vector into a full-storage 
        /// vector panel.
        ///</summary>
        ///<param name="n">The length of the vector</param>
        ///<param name="y">The destination vector panel.</param>
        ///<param name="x">The sparse vector.</param>
        ///<param name="indx">The indices of the vector.</param>
        public override void GatherAndZero(int n,
            ArraySlice<float> y, Array1D<float> x, Array1D<int> indx)
        {
            // Besides gathering, this zeroes the gathered entries of the source, so calling it
            // twice yields zeros the second time.
            MklRoutines.Gthrz(n, y.Values, y.Offset, y.Stride,
                x.Values, x.Offset, indx.Values, indx.Offset);
        }

        ///<summary>
        /// Computes the dot product of a sparse and a full-storage vector.
        ///</summary>
        ///<param name="n">The length of the vector</param>
        ///<param name="x">The sparse vector.</param>
        ///<param name="indx">The indices of the sparse vector.</param>
        ///<param name="y">The regular vector.</param>
        public override float DotProduct(
            int n, Array1D<float> x, Array1D<int> indx, ArraySlice<float> y)
        {
            // This delegates to the managed base implementation rather than to the native routine.
            return base.DotProduct(n, x, indx, y);
        }

        /// <summary>
        /// Computes the matrix-vector product of a sparse matrix and a vector,
        /// and stores the result in-place.
        /// </summary>
        /// <param name="transA">
        /// A value that specifies how the matrix should be transposed.
        /// </param>
        /// <param name="m">The number of rows of <paramref name="a"/>.</param>
        /// <param name="k">The number of columns of <paramref name="a"/>.</param>
        /// <param name="alpha">The scalar <i>&#x3b1;</i>.</param>
        /// <param name="structure">
        /// A value that specifies the structure of the sparse matrix.
        /// The elements in <paramref name="structure"/> are:
        /// <list type="table">
        ///     <listheader>
        ///         <term>Member</term>
        ///         <description>Description</description>
        ///     </listheader>
        ///     <item>
        ///         <term><see cref="Extreme.Mathematics.MatrixStructure.Symmetric"/></term>
        ///         <description>The matrix is symmetric.</description>
        ///     </item>
        ///     <item>
        ///         <term><see cref="Extreme.Mathematics.MatrixStructure.Hermitian"/></term>
        ///         <description>The matrix is Hermitian.</description>
        ///     </item>
        ///     <item>
        ///         <term><see cref="Extreme.Mathematics.MatrixStructure.Triangular"/></term>
        ///         <description>The matrix is triangular.</description>
        ///     </item>
        ///     <item>
        ///         <term><see cref="Extreme.Mathematics.MatrixStructure.General"/></term>
        ///         <description>The matrix is general.</description>
        ///     </item>
        /// </list>
        /// </param>
        /// <param name="storedTriangle">
        /// A value that specifies whether the  matrix is specified by
        /// its upper or its lower triangular part. The members of
        /// <paramref name="storedTriangle"/> are:
        /// <list type="table">
        ///     <listheader>
        ///         <term>Member</term>
        ///         <description>Description</description>
        ///     </listheader>
        ///     <item>
        ///         <term><see cref="Extreme.Mathematics.MatrixTriangle.Upper"/></term>
        ///         <description>The matrix is specified by its upper triangular part.</description>
        ///     </item>
        ///     <item>
        ///         <term><see cref="Extreme.Mathematics.MatrixTriangle.Lower"/></term>
        ///         <description>The matrix is specified by its lower triangular part.</description>
        ///     </item>
        /// </list>
        /// </param>
        /// <param name="matrixDiagonal">
        /// A value that specifies whether or not the matrix has unit diagonal.
        /// The members of <paramref name="matrixDiagonal"/> are:
        /// <list type="table">
        ///     <listheader>
        ///         <term>Member</term>
        ///         <description>Description</description>
        ///     </listheader>
        ///     <item>
        ///         <term><see cref="Extreme.Mathematics.MatrixDiagonal.NonUnitDiagonal"/></term>
        ///         <description>
        ///         The matrix has non-unit diagonal and all diagonal elements are stored
        ///         in <paramref name="a"/>.
        ///         </description>
        ///     </item>
        ///     <item>
        ///         <term><see cref="Extreme.Mathematics.MatrixDiagonal.UnitDiagonal"/></term>
        ///         <description>
        ///         The matrix has unit diagonal and the diagonal are neither stored.
        ///         </description>
        ///     </item>
        /// </list>
        /// </param>
        /// <param name="a">
        /// A one-dimensional array that contains the values of the matrix
        /// in accord with the specified sparse format.
        /// </param>
        /// <param name="aRows">
        /// A one-dimensional array that contains the row indices of
        /// elements of <paramref name="a"/>, in accord with the specified
        /// sparse format.
        /// </param>
        /// <param name="aPointerB">
        /// A one-dimensional array that contains the indices of elements
        /// in <paramref name="a"/> that contain the first non-zero
        /// element from the rows of the matrix, in accord
        /// with the specified sparse format.
        /// </param>
        /// <param name="aPointerE">
        /// A one-dimensional array that contains the indices of elements
        /// in <paramref name="a"/> that contain the last non-zero
        /// element from the rows of the matrix, in accord
        /// with the specified sparse format.
        /// </param>
        /// <param name="x">
        /// A one-dimensional array that represents the vector <i>x</i>.
        /// If <paramref name="transA"/> is <see cref="Extreme.Mathematics.TransposeOperation.NonTranspose"/>,
        /// the length of this vector must be at least <i>k</i>; otherwise,
        /// it must be at least <i>m</i>.
        /// </param>
        /// <param name="beta">The scalar <i>&#x3b2;</i>.</param>
        /// <param name="y">
        /// On input, a one-dimensional array that represents the vector <i>y</i>.
        /// If <paramref name="transA"/> is <see cref="Extreme.Mathematics.TransposeOperation.NonTranspose"/>,
        /// The length of this vector must be at least <i>m</i>; otherwise,
        /// it must be at least <i>k</i>.
        /// <para>
        /// On output, this argument contains the matrix-vector product 
        /// <i>  &#x3b1;a &#183; x + &#x3b2;y</i>.
        /// </para>
        /// </param>
        public override void MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation transA,
            int m, int k, float alpha, MatrixStructure structure,
            Extreme.Mathematics.MatrixTriangle storedTriangle,
            Extreme.Mathematics.MatrixDiagonal matrixDiagonal,
            float[] a, int[] aRows, int[] aPointerB, int[] aPointerE,
            ArraySlice<float> x, float beta,
            ArraySlice<float> y)
        {
            // Vector views that do not have unit stride are copied
            // into work arrays first.
            int xOffset;
            // The length of x depends on the transposition. It is k elements for a non-transposed
            // product and m otherwise, matching the documented length rule for x.
            float[] xValues = ArrayClone(MklArray.GetLength(transA, m, k), x, out xOffset);

            int yOffset;
            // The dimensions are passed in the opposite order from the x call, so y gets m
            // elements when not transposed and k otherwise. With unit stride, y's own storage is
            // the work array.
            float[] workArray = ArrayClone(MklArray.GetLength(transA, k, m), y, out yOffset);

            // The null handle as the first argument makes the native routine use its default
            // settings. The result is accumulated into workArray at yOffset, so beta scales
            // whatever y held on input.
            MklRoutines.Mv(
                IntPtr.Zero, transA.AsTransposition(), m, k,
                alpha, structure.ToMatrixType(),
                storedTriangle.ToTriangleType(), matrixDiagonal.ToDiagonalType(), a,
                aRows, aPointerB, aPointerE, xValues, xOffset, beta, workArray, yOffset);

            // This must come after the native call. For a strided y it is the only step that
            // brings the result back into the caller's slice.
            ArrayCopyBack(y, workArray);
        }

        /// <summary>
        /// Solves a triangular system of linear equations with a single
        /// right-hand side vector.
        /// </summary>
        /// <param name="transA">
        /// A value that specifies whether the matrix <paramref name="a"/>
        /// is to be transposed before multiplying.
        /// </param>
        /// <param name="m">
        /// A value that specifies the number of equations in the system.
        /// This is also the number of rows and columns of the matrix
        /// and the length of each right-hand side or solution vector.
        /// </param>
        /// <param name="alpha">A scalar used to premultiply the vector <i>x</i>.</param>
        /// <param name="structure">
        /// A value that specifies the matrix structure, which is used
        /// to speed the computation if the matrix has a special structure.
        /// </param>
        /// <param name="storedTriangle">
        /// A value that specifies whether <paramref name="a"/>
        /// is specified by its upper or by its lower triangular part.
        /// </param>
        /// <param name="matrixDiagonal">
        /// A value that specifies whether or not the matrix has unit diagonal.
        /// </param>
        /// <param name="a">
        /// A one-dimensional array that contains the values of the sparse matrix, 
        /// in accord with <paramref name="aRows"/>, <paramref name="aPointerB"/>, 
        /// <paramref name="aPointerE"/>.
        /// </param>
        /// <param name="aRows">
        /// A one-dimensional array that contains the row indices of
        /// elements of <paramref name="a"/>, in accord with
        /// the specified sparse format.
        /// </param>
        /// <param name="aPointerB">
        /// A one-dimensional array that contains the indices of elements
        /// in <paramref name="a"/> that contain the first non-zero
        /// element from the rows of the matrix.
        /// </param>
        /// <param name="aPointerE">
        /// A one-dimensional array that contains the indices of elements
        /// in <paramref name="a"/> that contain the last non-zero
        /// element from the rows of the matrix, in accord
        /// with the specified sparse format.
        /// </param>
        /// <param name="x">
        /// The right-hand side array of length <paramref name="m"/>.
        /// </param>
        /// <param name="y">
        /// On input, the left-hand side array of length <paramref name="m"/>.
        /// On output, the solution vector.
        /// </param>
        public override void TriangularSolve(
            Extreme.Mathematics.TransposeOperation transA,
            int m, float alpha, MatrixStructure structure,
            Extreme.Mathematics.MatrixTriangle storedTriangle,
            Extreme.Mathematics.MatrixDiagonal matrixDiagonal,
            float[] a, int[] aRows, int[] aPointerB, int[] aPointerE,
            ArraySlice<float> x, ArraySlice<float> y)
        {
            // Vector views that do not have unit stride are copied
            // into work arrays first.
            int xOffset;
            // For a triangular solve both vectors have length m, since the matrix is square.
            float[] xValues = ArrayClone(m, x, out xOffset);

            int yOffset;
            // The solution is written into this array. Without the copy-back below, a strided y
            // would keep its old contents.
            float[] workArray = ArrayClone(m, y, out yOffset);

            // Unlike Mv, no beta is passed. The previous contents of y are overwritten rather than
            // accumulated.
            MklRoutines.Sv(
                IntPtr.Zero, transA.AsTransposition(), m,
                alpha, structure.ToMatrixType(),
                storedTriangle.ToTriangleType(), matrixDiagonal.ToDiagonalType(), a,
                aRows, aPointerB, aPointerE, xValues, xOffset, workArray, yOffset);

            // Copies the solution back for strided y. For unit stride it was already written in
            // place.
            ArrayCopyBack(y, workArray);
        }

        /// <summary>
        /// Solves a triangular system of linear equations with multiple
        /// right-hand side vectors.
        /// </summary>
        /// <param name="transA">
        /// A value that specifies whether the matrix <paramref name="a"/>
        /// is to be transposed before multiplying.
        /// </param>
        /// <param name="m">
        /// A value that specifies the number of rows of the
        /// matrix <paramref name="a"/>.
        /// </param>
        /// <param name="n">
        /// A value that specifies the number of columns of the
        /// matrix <paramref name="a"/> and the number of right-hand
        /// size vectors.
        /// </param>
        /// <param name="alpha">A scalar used to premultiply the matrix <paramref name="b"/>.</param>
        /// <param name="structure">
        /// A value that specifies the matrix structure, which is used
        /// to speed the computation if the matrix has a special structure.
        /// </param>
        /// <param name="storedTriangle">
        /// A value that specifies whether <paramref name="a"/>
        /// is specified by its upper or by its lower triangular part.
        /// </param>
        /// <param name="matrixDiagonal">
        /// A value that specifies whether or not the matrix has unit diagonal.
        /// </param>
        /// <param name="a">
        /// A one-dimensional array that contains the values of the sparse matrix, 
        /// in accord with <paramref name="aRows"/>, <paramref name="aPointerB"/>, 
        /// <paramref name="aPointerE"/>.
        /// </param>
        /// <param name="aRows">
        /// A one-dimensional array that contains the row indices of
        /// elements of <paramref name="a"/>, in accord with
        /// the specified sparse format.
        /// </param>
        /// <param name="aPointerB">
        /// A one-dimensional array that contains the indices of elements
        /// in <paramref name="a"/> that contain the first non-zero
        /// element from the rows of the matrix.
        /// </param>
        /// <param name="aPointerE">
        /// A one-dimensional array that contains the indices of elements
        /// in <paramref name="a"/> that contain the last non-zero
        /// element from the rows of the matrix, in accord
        /// with the specified sparse format.
        /// </param>
        /// <param name="b">
        /// The right-hand side matrix of dimension <paramref name="m"/> by
        /// <paramref name="n"/> (_m x n_).
        /// </param>
        /// <param name="c">
        /// The left-hand side matrix of dimension <paramref name="m"/> by
        /// <paramref name="n"/> (_m x n_). This matrix is overwritten
        /// on output by the solution.
        /// </param>
        public override void TriangularSolve(Extreme.Mathematics.TransposeOperation transA,
            int m, int n, float alpha, MatrixStructure structure,
            Extreme.Mathematics.MatrixTriangle storedTriangle,
            Extreme.Mathematics.MatrixDiagonal matrixDiagonal,
            float[] a, int[] aRows, int[] aPointerB, int[] aPointerE,
            Array2D<float> b, Array2D<float> c)
        {
            // Matrices are passed as values plus offset and leading dimension without any copying.
            // The leading dimensions must already suit the native routine's storage convention.
            MklRoutines.Sm(
                IntPtr.Zero, transA.AsTransposition(),
                m, n, alpha, structure.ToMatrixType(),
                storedTriangle.ToTriangleType(), matrixDiagonal.ToDiagonalType(), a,
                aRows, aPointerB, aPointerE, b.Values, b.Offset, b.LeadingDimension,
                c.Values, c.Offset, c.LeadingDimension);
        }

        /// <summary>
        /// Computes the matrix-matrix product of a sparse matrix and a matrix,
        /// and stores the result in-place.
        /// </summary>
        /// <param name="transA">
        /// A value that specifies how the matrix should be transposed.
        /// </param>
        /// <param name="m">The number of rows of <paramref name="a"/>.</param>
        /// <param name="n">The number of columns of <paramref name="b"/>.</param>
        /// <param name="k">The number of columns of <paramref name="a"/>.</param>
        /// <param name="alpha">The scalar <i>&#x3b1;</i>.</param>
        /// <param name="structure">
        /// A value that specifies the structure of the sparse matrix.
        /// The elements in <paramref name="structure"/> are:
        /// <list type="table">
        ///     <listheader>
        ///         <term>Member</term>
        ///         <description>Description</description>
        ///     </listheader>
        ///     <item>
        ///         <term><see cref="Extreme.Mathematics.MatrixStructure.Symmetric"/></term>
        ///         <description>The matrix is symmetric.</description>
        ///     </item>
        ///     <item>
        ///         <term><see cref="Extreme.Mathematics.MatrixStructure.Hermitian"/></term>
        ///         <description>The matrix is Hermitian.</description>
        ///     </item>
        ///     <item>
        ///         <term><see cref="Extreme.Mathematics.MatrixStructure.Triangular"/></term>
        ///         <description>The matrix is triangular.</description>
        ///     </item>
        ///     <item>
        ///         <term><see cref="Extreme.Mathematics.MatrixStructure.General"/></term>
        ///         <description>The matrix is general.</description>
        ///     </item>
        /// </list>
        /// </param>
        /// <param name="storedTriangle">
        /// A value that specifies whether the  matrix is specified by
        /// its upper or its lower triangular part. The members of
        /// <paramref name="storedTriangle"/> are:
        /// <list type="table">
        ///     <listheader>
        ///         <term>Member</term>
        ///         <description>Description</description>
        ///     </listheader>
        ///     <item>
        ///         <term><see cref="Extreme.Mathematics.MatrixTriangle.Upper"/></term>
        ///         <description>The matrix is specified by its upper triangular part.</description>
        ///     </item>
        ///     <item>
        ///         <term><see cref="Extreme.Mathematics.MatrixTriangle.Lower"/></term>
        ///         <description>The matrix is specified by its lower triangular part.</description>
        ///     </item>
        /// </list>
        /// </param>
        /// <param name="matrixDiagonal">
        /// A value that specifies whether or not the matrix has unit diagonal.
        /// The members of <paramref name="matrixDiagonal"/> are:
        /// <list type="table">
        ///     <listheader>
        ///         <term>Member</term>
        ///         <description>Description</description>
        ///     </listheader>
        ///     <item>
        ///         <term><see cref="Extreme.Mathematics.MatrixDiagonal.NonUnitDiagonal"/></term>
        ///         <description>
        ///         The matrix has non-unit diagonal and all diagonal elements are stored
        ///         in <paramref name="a"/>.
        ///         </description>
        ///     </item>
        ///     <item>
        ///         <term><see cref="Extreme.Mathematics.MatrixDiagonal.UnitDiagonal"/></term>
        ///         <description>
        ///         The matrix has unit diagonal and the diagonal are neither stored.
        ///         </description>
        ///     </item>
        /// </list>
        /// </param>
        /// <param name="a">
        /// A one-dimensional array that contains the values of the matrix
        /// in accord with the specified sparse format.
        /// </param>
        /// <param name="aRows">
        /// A one-dimensional array that contains the row indices of
        /// elements of <paramref name="a"/>, in accord with the specified
        /// sparse format.
        /// </param>
        /// <param name="aPointerB">
        /// A one-dimensional array that contains the indices of elements
        /// in <paramref name="a"/> that contain the first non-zero
        /// element from the rows of the matrix, in accord
        /// with the specified sparse format.
        /// </param>
        /// <param name="aPointerE">
        /// A one-dimensional array that contains the indices of elements
        /// in <paramref name="a"/> that contain the last non-zero
        /// element from the rows of the matrix, in accord
        /// with the specified sparse format.
        /// </param>
        /// <param name="b">
        /// The matrix <i>B</i>.
        /// </param>
        /// <param name="beta">The scalar <i>&#x3b2;</i>.</param>
        /// <param name="c">
        /// On input, the matrix <i>C</i>.
        /// <para>
        /// On output, this argument contains the matrix-matrix product 
        /// <i> &#x3b1;A &#183; B + &#x3b2;C </i>.
        /// </para>
        /// </param>
        public override void MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation transA,
            int m, int n, int k, float alpha,
            MatrixStructure structure,
            Extreme.Mathematics.MatrixTriangle storedTriangle,
            Extreme.Mathematics.MatrixDiagonal matrixDiagonal,
            float[] a, int[] aRows, int[] aPointerB, int[] aPointerE,
            Array2D<float> b, float beta, Array2D<float> c)
        {
            // As with Sm, b and c go straight to the native routine, and c is updated in place as
            // alpha times A times B plus beta times C.
            MklRoutines.Mm(
                IntPtr.Zero, transA.AsTransposition(),
                m, n, k, alpha, structure.ToMatrixType(),
                storedTriangle.ToTriangleType(), matrixDiagonal.ToDiagonalType(), a,
                aRows, aPointerB, aPointerE,
                b.Values, b.Offset, b.LeadingDimension,
                beta, c.Values, c.Offset, c.LeadingDimension);
        }

        /// <summary>
        /// Transfers the nonzero components of a complex vector into a
        /// full-storage complex vector.
        /// </summary>
        /// <param name="n">The length of the vector.</param>
        /// <param name="y">The destination vector panel.</param>
        /// <param name="x">The sparse vector.</param>
        /// <param name="indx">The indices of the vector.</param>
        public override void Gather(
            int n, ArraySlice<Complex<float>> y, Array1D<Complex<float>> x, Array1D<int> indx)
        {
            // Complex data must be pinned to pass native pointers. The index array is passed as a
            // managed array and is not pinned here.
            using (var px = MklArray.Create(x))
            using (var py = MklArray.Create(y))
            {
                // Offsets and strides are in complex elements. The pointers address the start of
                // each array, not the slice start.
                MklRoutines.Gthr(n, PinnedArray.GetPointer(py), y.Offset, y.Stride,
                    PinnedArray.GetPointer(px), x.Offset, indx.Values, indx.Offset);
            }
        }


        /// <summary>
        /// Transfers the nonzero components of a complex vector into a
        /// full-storage complex vector, and zeroes the transferred components.
        /// </summary>
        /// <param name="n">The length of the vector.</param>
        /// <param name="y">The destination vector panel.</param>
        /// <param name="x">The sparse vector.</param>
        /// <param name="indx">The indices of the sparse vector.</param>
        public override void GatherAndZero(
            int n, ArraySlice<Complex<float>> y, Array1D<Complex<float>> x, Array1D<int> indx)
        {
            // Same pinning as Gather. On return, the gathered entries of x are zero.
            using (var px = MklArray.Create(x))
            using (var py = MklArray.Create(y))
            {
                MklRoutines.Gthrz(n, PinnedArray.GetPointer(py), y.Offset, y.Stride,
                    PinnedArray.GetPointer(px), x.Offset, indx.Values, indx.Offset);
            }
        }

        ///<summary>
        /// Computes the dot product of a complex sparse and a full-storage vector.
        ///</summary>
        ///<param name="n">The length of the vector</param>
        ///<param name="x">The sparse vector.</param>
        ///<param name="indx">The indices of the sparse vector.</param>
        ///<param name="y">The regular vector.</param>
        public override Complex<float>
            DotProduct(int n, Array1D<Complex<float>> x, Array1D<int> indx, ArraySlice<Complex<float>> y)
        {
            // Like the real overload, this uses the managed base implementation, not a native
            // routine.
            return base.DotProduct(n, x, indx, y);
        }

        /// <summary>
        /// Computes the matrix-vector product of a sparse complex matrix
        /// and a vector, and stores the result in-place.
        /// </summary>
        /// <param name="transA">
        /// A value that specifies how the matrix should be transposed.
        /// </param>
        /// <param name="m">The number of rows of <paramref name="a"/>.</param>
        /// <param name="k">The number of columns of <paramref name="a"/>.</param>
        /// <param name="alpha">The scalar <i>&#x3b1;</i>.</param>
        /// <param name="structure">
        /// A value that specifies the structure of the sparse matrix.
        /// The elements in <paramref name="structure"/> are:
        /// <list type="table">
        ///     <listheader>
        ///         <term>Member</term>
        ///         <description>Description</description>
        ///     </listheader>
        ///     <item>
        ///         <term><see cref="Extreme.Mathematics.MatrixStructure.Symmetric"/></term>
        ///         <description>The matrix is symmetric.</description>
        ///     </item>
        ///     <item>
        ///         <term><see cref="Extreme.Mathematics.MatrixStructure.Hermitian"/></term>
        ///         <description>The matrix is Hermitian.</description>
        ///     </item>
        ///     <item>
        ///         <term><see cref="Extreme.Mathematics.MatrixStructure.Triangular"/></term>
        ///         <description>The matrix is triangular.</description>
        ///     </item>
        ///     <item>
        ///         <term><see cref="Extreme.Mathematics.MatrixStructure.General"/></term>
        ///         <description>The matrix is general.</description>
        ///     </item>
        /// </list>
        /// </param>
        /// <param name="storedTriangle">
        /// A value that specifies whether the  matrix is specified by
        /// its upper or its lower triangular part. The members of
        /// <paramref name="storedTriangle"/> are:
        /// <list type="table">
        ///     <listheader>
        ///         <term>Member</term>
        ///         <description>Description</description>
        ///     </listheader>
        ///     <item>
        ///         <term><see cref="Extreme.Mathematics.MatrixTriangle.Upper"/></term>
        ///         <description>The matrix is specified by its upper triangular part.</description>
        ///     </item>
        ///     <item>
        ///         <term><see cref="Extreme.Mathematics.MatrixTriangle.Lower"/></term>
        ///         <description>The matrix is specified by its lower triangular part.</description>
        ///     </item>
        /// </list>
        /// </param>
        /// <param name="matrixDiagonal">
        /// A value that specifies whether or not the matrix has unit diagonal.
        /// The members of <paramref name="matrixDiagonal"/> are:
        /// <list type="table">
        ///     <listheader>
        ///         <term>Member</term>
        ///         <description>Description</description>
        ///     </listheader>
        ///     <item>
        ///         <term><see cref="Extreme.Mathematics.MatrixDiagonal.NonUnitDiagonal"/></term>
        ///         <description>
        ///         The matrix has non-unit diagonal and all diagonal elements are stored
        ///         in <paramref name="a"/>.
        ///         </description>
        ///     </item>
        ///     <item>
        ///         <term><see cref="Extreme.Mathematics.MatrixDiagonal.UnitDiagonal"/></term>
        ///         <description>
        ///         The matrix has unit diagonal and the diagonal are neither stored.
        ///         </description>
        ///     </item>
        /// </list>
        /// </param>
        /// <param name="a">
        /// A one-dimensional array that contains the values of the matrix
        /// in accord with the specified sparse format.
        /// </param>
        /// <param name="aRows">
        /// A one-dimensional array that contains the row indices of
        /// elements of <paramref name="a"/>, in accord with the specified
        /// sparse format.
        /// </param>
        /// <param name="aPointerB">
        /// A one-dimensional array that contains the indices of elements
        /// in <paramref name="a"/> that contain the first non-zero
        /// element from the rows of the matrix, in accord
        /// with the specified sparse format.
        /// </param>
        /// <param name="aPointerE">
        /// A one-dimensional array that contains the indices of elements
        /// in <paramref name="a"/> that contain the last non-zero
        /// element from the rows of the matrix, in accord
        /// with the specified sparse format.
        /// </param>
        /// <param name="x">
        /// A one-dimensional array that represents the vector <i>x</i>.
        /// If <paramref name="transA"/> is <see cref="Extreme.Mathematics.TransposeOperation.NonTranspose"/>,
        /// the length of this vector must be at least <i>k</i>; otherwise,
        /// it must be at least <i>m</i>.
        /// </param>
        /// <param name="beta">The scalar <i>&#x3b2;</i>.</param>
        /// <param name="y">
        /// On input, a one-dimensional array that represents the vector <i>y</i>.
        /// If <paramref name="transA"/> is <see cref="Extreme.Mathematics.TransposeOperation.NonTranspose"/>,
        /// The length of this vector must be at least <i>m</i>; otherwise,
        /// it must be at least <i>k</i>.
        /// <para>
        /// On output, this argument contains the matrix-vector product 
        /// <i>  &#x3b1;a &#183; x + &#x3b2;y</i>.
        /// </para>
        /// </param>
        public override void MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation transA,
            int m, int k, Complex<float> alpha, MatrixStructure structure,
            Extreme.Mathematics.MatrixTriangle storedTriangle,
            Extreme.Mathematics.MatrixDiagonal matrixDiagonal,
            Complex<float>[] a, int[] aRows, int[] aPointerB, int[] aPointerE,
            ArraySlice<Complex<float>> x, Complex<float> beta,
            ArraySlice<Complex<float>> y)
        {
            // Vector views that do not have unit stride are copied
            // into work arrays first.
            int xOffset;
            // Same length rule as the real overload: k elements when not transposed, m otherwise.
            Complex<float>[] xValues = ArrayClone(MklArray.GetLength(transA, m, k), x, out xOffset);

            int yOffset;
            // With unit stride, the pinned work array below is the caller's y array itself.
            Complex<float>[] workArray = ArrayClone(MklArray.GetLength(transA, k, m), y, out yOffset);

            // All three arrays stay pinned for the whole native call. Pinning must cover the call,
            // because the pointers are invalid once the arrays are unpinned.
            using (var pa = MklArray.Create(a))
            using (var px = MklArray.Create(xValues))
            using (var py = MklArray.Create(workArray))
            {
                // The complex scalars are converted to the native complex layout before the call.
                MklRoutines.Mv(
                    IntPtr.Zero, transA.AsTransposition(), m, k,
                    alpha.ToComplexSingle(), structure.ToMatrixType(),
                    storedTriangle.ToTriangleType(), matrixDiagonal.ToDiagonalType(),
                    PinnedArray.GetPointer(pa),
                    aRows, aPointerB, aPointerE, PinnedArray.GetPointer(px), xOffset,
                    beta.ToComplexSingle(), PinnedArray.GetPointer(py), yOffset);
            }

            // Copying back happens after the pins are released. The managed arrays are still
            // valid, and only strided y needs it.
            ArrayCopyBack(y, workArray);
        }


        /// <summary>
        /// Solves a triangular complex sparse system of linear equations
        /// with a single right-hand side vector.
        /// </summary>
        /// <param name="transA">
        /// A value that specifies whether the matrix <paramref name="a"/>
        /// is to be transposed before multiplying.
        /// </param>
        /// <param name="m">
        /// A value that specifies the number of equations in the system.
        /// This is also the number of rows and columns of the matrix
        /// and the length of the right-hand side or solution vector.
        /// </param>
        /// <param name="alpha">A scalar used to premultiply the vector <i>x</i>.</param>
        /// <param name="structure">
        /// A value that specifies the matrix structure, which is used
        /// to speed the computation if the matrix has a special structure.
        /// </param>
        /// <param name="storedTriangle">
        /// A value that specifies whether <paramref name="a"/>
        /// is specified by its upper or by its lower triangular part.
        /// </param>
        /// <param name="matrixDiagonal">
        /// A value that specifies whether or not the matrix has unit diagonal.
        /// </param>
        /// <param name="a">
        /// A one-dimensional array that contains the values of the sparse matrix, 
        /// in accord with <paramref name="aRows"/>, <paramref name="aPointerB"/>, 
        /// <paramref name="aPointerE"/>.
        /// </param>
        /// <param name="aRows">
        /// A one-dimensional array that contains the row indices of
        /// elements of <paramref name="a"/>, in accord with
        /// the specified sparse format.
        /// </param>
        /// <param name="aPointerB">
        /// A one-dimensional array that contains the indices of elements
        /// in <paramref name="a"/> that contain the first non-zero
        /// element from the rows of the matrix.
        /// </param>
        /// <param name="aPointerE">
        /// A one-dimensional array that contains the indices of elements
        /// in <paramref name="a"/> that contain the last non-zero
        /// element from the rows of the matrix, in accord
        /// with the specified sparse format.
        /// </param>
        /// <param name="x">
        /// The right-hand side array of length <paramref name="m"/>.
        /// </param>
        /// <param name="y">
        /// On input, the left-hand side array of length <paramref name="m"/>.
        /// On output, the solution vector.
        /// </param>
        public override void TriangularSolve(Extreme.Mathematics.TransposeOperation transA,
            int m, Complex<float> alpha, MatrixStructure structure,
            Extreme.Mathematics.MatrixTriangle storedTriangle,
            Extreme.Mathematics.MatrixDiagonal matrixDiagonal,
            Complex<float>[] a, int[] aRows, int[] aPointerB, int[] aPointerE,
            ArraySlice<Complex<float>> x, ArraySlice<Complex<float>> y)
        {
            // Vector views that do not have unit stride are copied
            // into work arrays first.
            int xOffset;
            // Both vectors have m complex elements. Strided views are packed into new arrays.
            Complex<float>[] xValues = ArrayClone(m, x, out xOffset);

            int yOffset;
            // With unit stride this is y's own storage, so the solve writes straight into it.
            Complex<float>[] workArray = ArrayClone(m, y, out yOffset);

            // Pinned only for the duration of the native solve.
            using (var pa = MklArray.Create(a))
            using (var px = MklArray.Create(xValues))
            using (var py = MklArray.Create(workArray))
            {
                // No beta is passed, so the solution replaces y's previous contents.
                MklRoutines.Sv(
                    IntPtr.Zero, transA.AsTransposition(), m,
                    alpha.ToComplexSingle(), structure.ToMatrixType(),
                    storedTriangle.ToTriangleType(), matrixDiagonal.ToDiagonalType(),
                    PinnedArray.GetPointer(pa), aRows, aPointerB, aPointerE,
                    PinnedArray.GetPointer(px), xOffset, PinnedArray.GetPointer(py), yOffset);
            }

            // Writes the solution back into a strided y. Otherwise it does nothing.
            ArrayCopyBack(y, workArray);
        }

        ///<summary>
        /// Solves a triangular sparse system of linear equations with multiple
        /// right-hand side vectors.
        ///</summary>
        ///<param name="transA">
        /// A value that specifies whether the matrix <paramref name="a"/>
        /// is to be transposed before multiplying.
        /// </param>
        /// <param name="m">
        /// A value that specifies the number of rows of the
        /// matrix <paramref name="a"/>.
        /// </param>
        /// <param name="n">
        /// A value that specifies the number of columns of the
        /// matrix <paramref name="a"/> and the number of right-hand
        /// size vectors.
        /// </param>
        /// <param name="alpha">A scalar used to premultiply the matrix <paramref name="b"/>.</param>
        /// <param name="structure">
        /// A value that specifies the matrix structure, which is used
        /// to speed the computation if the matrix has a special structure.
        /// </param>
        /// <param name="storedTriangle">
        /// A value that specifies whether <paramref name="a"/>
        /// is specified by its upper or by its lower triangular part.
        /// </param>
        /// <param name="matrixDiagonal">
        /// A value that specifies whether or not the matrix has unit diagonal.
        /// </param>
        /// <param name="a">
        /// A one-dimensional array that contains the values of the sparse matrix, 
        /// in accord with <paramref name="aRows"/>, <paramref name="aPointerB"/>, 
        /// <paramref name="aPointerE"/>.
        /// </param>
        /// <param name="aRows">
        /// A one-dimensional array that contains the row indices of
        /// elements of <paramref name="a"/>, in accord with
        /// the specified sparse format.
        /// </param>
        /// <param name="aPointerB">
        /// A one-dimensional array that contains the indices of elements
        /// in <paramref name="a"/> that contain the first non-zero
        /// element from the rows of the matrix.
        /// </param>
        /// <param name="aPointerE">
        /// A one-dimensional array that contains the indices of elements
        /// in <paramref name="a"/> that contain the last non-zero
        /// element from the rows of the matrix, in accord
        /// with the specified sparse format.
        /// </param>
        /// <param name="b">
        /// The right-hand side matrix of dimension <paramref name="m"/> by
        /// <paramref name="n"/> (_m x n_).
        /// </param>
        /// <param name="c">
        /// The left-hand side matrix of dimension <paramref name="m"/> by
        /// <paramref name="n"/> (_m x n_). This matrix is overwritten
        /// on output by the solution.
        /// </param>
        public override void TriangularSolve(Extreme.Mathematics.TransposeOperation transA,
            int m, int n, Complex<float> alpha,
            MatrixStructure structure,
            Extreme.Mathematics.MatrixTriangle storedTriangle,
            Extreme.Mathematics.MatrixDiagonal matrixDiagonal,
            Complex<float>[] a, int[] aRows, int[] aPointerB, int[] aPointerE,
            Array2D<Complex<float>> b, Array2D<Complex<float>> c)
        {
            // The whole backing arrays of a, b and c are pinned. Offsets and leading dimensions
            // are passed separately to locate the matrices within them.
            using (var pa = MklArray.Create(a))
            using (var pb = MklArray.Create(b))
            using (var pc = MklArray.Create(c))
            {
                // c is overwritten in place with the solution for all n right-hand sides.
                MklRoutines.Sm(
                    IntPtr.Zero, transA.AsTransposition(),
                    m, n, alpha.ToComplexSingle(), structure.ToMatrixType(),
                    storedTriangle.ToTriangleType(), matrixDiagonal.ToDiagonalType(),
                    PinnedArray.GetPointer(pa),
                    aRows, aPointerB, aPointerE,
                    PinnedArray.GetPointer(pb), b.Offset, b.LeadingDimension,
                    PinnedArray.GetPointer(pc), c.Offset, c.LeadingDimension);
            }
        }

        ///<summary>
        /// Computes the matrix-matrix product of a sparse complex matrix and a matrix,
        /// and stores the result in-place.
        ///</summary>
        ///<param name="transA">
        /// A value that specifies how the matrix should be transposed.
        /// </param>
        /// <param name="m">The number of rows of <paramref name="a"/>.</param>
        /// <param name="n">The number of columns of <paramref name="b"/>.</param>
        /// <param name="k">The number of columns of <paramref name="a"/>.</param>
        /// <param name="alpha">The scalar <i>&#x3b1;</i>.</param>
        /// <param name="structure">
        /// A value that specifies the structure of the sparse matrix.
        /// The elements in <paramref name="structure"/> are:
        /// <list type="table">
        ///     <listheader>
        ///         <term>Member</term>
        ///         <description>Description</description>
        ///     </listheader>
        ///     <item>
        ///         <term><see cref="Extreme.Mathematics.MatrixStructure.Symmetric"/></term>
        ///         <description>The matrix is symmetric.</description>
        ///     </item>
        ///     <item>
        ///         <term><see cref="Extreme.Mathematics.MatrixStructure.Hermitian"/></term>
        ///         <description>The matrix is Hermitian.</description>
        ///     </item>
        ///     <item>
        ///         <term><see cref="Extreme.Mathematics.MatrixStructure.Triangular"/></term>
        ///         <description>The matrix is triangular.</description>
        ///     </item>
        ///     <item>
        ///         <term><see cref="Extreme.Mathematics.MatrixStructure.General"/></term>
        ///         <description>The matrix is general.</description>
        ///     </item>
        /// </list>
        /// </param>
        /// <param name="storedTriangle">
        /// A value that specifies whether the  matrix is specified by
        /// its upper or its lower triangular part. The members of
        /// <paramref name="storedTriangle"/> are:
        /// <list type="table">
        ///     <listheader>
        ///         <term>Member</term>
        ///         <description>Description</description>
        ///     </listheader>
        ///     <item>
        ///         <term><see cref="Extreme.Mathematics.MatrixTriangle.Upper"/></term>
        ///         <description>The matrix is specified by its upper triangular part.</description>
        ///     </item>
        ///     <item>
        ///         <term><see cref="Extreme.Mathematics.MatrixTriangle.Lower"/></term>
        ///         <description>The matrix is specified by its lower triangular part.</description>
        ///     </item>
        /// </list>
        /// </param>
        /// <param name="matrixDiagonal">
        /// A value that specifies whether or not the matrix has unit diagonal.
        /// The members of <paramref name="matrixDiagonal"/> are:
        /// <list type="table">
        ///     <listheader>
        ///         <term>Member</term>
        ///         <description>Description</description>
        ///     </listheader>
        ///     <item>
        ///         <term><see cref="Extreme.Mathematics.MatrixDiagonal.NonUnitDiagonal"/></term>
        ///         <description>
        ///         The matrix has non-unit diagonal and all diagonal elements are stored
        ///         in <paramref name="a"/>.
        ///         </description>
        ///     </item>
        ///     <item>
        ///         <term><see cref="Extreme.Mathematics.MatrixDiagonal.UnitDiagonal"/></term>
        ///         <description>
        ///         The matrix has unit diagonal and the diagonal are neither stored.
        ///         </description>
        ///     </item>
        /// </list>
        /// </param>
        /// <param name="a">
        /// A one-dimensional array that contains the values of the matrix
        /// in accord with the specified sparse format.
        /// </param>
        /// <param name="aRows">
        /// A one-dimensional array that contains the row indices of
        /// elements of <paramref name="a"/>, in accord with the specified
        /// sparse format.
        /// </param>
        /// <param name="aPointerB">
        /// A one-dimensional array that contains the indices of elements
        /// in <paramref name="a"/> that contain the first non-zero
        /// element from the rows of the matrix, in accord
        /// with the specified sparse format.
        /// </param>
        /// <param name="aPointerE">
        /// A one-dimensional array that contains the indices of elements
        /// in <paramref name="a"/> that contain the last non-zero
        /// element from the rows of the matrix, in accord
        /// with the specified sparse format.
        /// </param>
        /// <param name="b">
        /// The matrix <i>B</i>.
        /// </param>
        /// <param name="beta">The scalar <i>&#x3b2;</i>.</param>
        /// <param name="c">
        /// On input, the matrix <i>C</i>.
        /// <para>
        /// On output, this argument contains the matrix-matrix product 
        /// <i> &#x3b1;A &#183; B + &#x3b2;C </i>.
        /// </para>
        /// </param>
        public override void MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation transA,
            int m, int n, int k, Complex<float> alpha,
            MatrixStructure structure,
            Extreme.Mathematics.MatrixTriangle storedTriangle,
            Extreme.Mathematics.MatrixDiagonal matrixDiagonal,
            Complex<float>[] a, int[] aRows, int[] aPointerB, int[] aPointerE,
            Array2D<Complex<float>> b, Complex<float> beta, Array2D<Complex<float>> c)
        {
            // All three arrays are pinned for the duration of the native product and released at
            // the end of the block.
            using (var pa = MklArray.Create(a))
            using (var pb = MklArray.Create(b))
            using (var pc = MklArray.Create(c))
            {
                // c is updated in place as alpha times A times B plus beta times C. The scalars
                // are converted to the native complex layout.
                MklRoutines.Mm(
                    IntPtr.Zero, transA.AsTransposition(),
                    m, n, k, alpha.ToComplexSingle(), structure.ToMatrixType(),
                    storedTriangle.ToTriangleType(), matrixDiagonal.ToDiagonalType(),
                    PinnedArray.GetPointer(pa),
                    aRows, aPointerB, aPointerE,
                    PinnedArray.GetPointer(pb), b.Offset, b.LeadingDimension,
                    beta.ToComplexSingle(), PinnedArray.GetPointer(pc), c.Offset, c.LeadingDimension);
            }
        }
    }
}
