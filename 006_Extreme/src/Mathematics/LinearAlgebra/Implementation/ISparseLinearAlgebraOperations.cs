/*
 * Declares sparse BLAS-style operations over T that a provider implements. The vector methods pair
 * n packed values x with an int array indx and a dense slice y. The matrix methods take a sparse
 * matrix as its value array a, the index array aRows and the pointer arrays aPointerB and
 * aPointerE, together with its structure, stored triangle and diagonal kind.
 */
namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    /// <summary>
    /// Interface for the basic sparse linear algebra operations.
    /// </summary>
    /// <typeparam name="T">
    /// The type of elements for which the operations are defined.
    /// </typeparam>
    public interface ISparseLinearAlgebraOperations<T> : Extreme.Providers.IImplementation
    {
        T DotProduct(int n,
            Collections.Array1D<T> x, Collections.Array1D<int> indx,
            Collections.ArraySlice<T> y);

        void ScaleAndAddInPlace(int n, T alpha,
            Collections.Array1D<T> x, Collections.Array1D<int> indx,
            Collections.ArraySlice<T> y);
        /// <summary>
        /// Gather and GatherAndZero take the dense slice y first and the packed x and indx after,
        /// while Scatter takes them in the reverse order.
        /// </summary>
        void Gather(int n, Collections.ArraySlice<T> y,
            Collections.Array1D<T> x, Collections.Array1D<int> indx);
        void GatherAndZero(int n, Collections.ArraySlice<T> y,
            Collections.Array1D<T> x, Collections.Array1D<int> indx);
        void Scatter(int n, Collections.Array1D<T> x, Collections.Array1D<int> indx,
            Collections.ArraySlice<T> y);

        /// <summary>
        /// This overload works with a vector slice x and y, while the one taking n works with
        /// Array2D operands b and c.
        /// </summary>
        void MultiplyAndAddInPlace(TransposeOperation transA,
        int m, int k, T alpha,
            MatrixStructure structure, MatrixTriangle storedTriangle, MatrixDiagonal matrixDiagonal,
        T[] a, int[] aRows, int[] aPointerB, int[] aPointerE,
        Collections.ArraySlice<T> x, T beta, Collections.ArraySlice<T> y);

        void TriangularSolve(TransposeOperation transA,
            int m, T alpha,
            MatrixStructure structure, MatrixTriangle storedTriangle, MatrixDiagonal matrixDiagonal,
            T[] a, int[] aRows, int[] aPointerB, int[] aPointerE,
            Collections.ArraySlice<T> x,
            Collections.ArraySlice<T> y);

        void MultiplyAndAddInPlace(TransposeOperation transA,
            int m, int n, int k, T alpha,
            MatrixStructure structure, MatrixTriangle storedTriangle, MatrixDiagonal matrixDiagonal,
            T[] a, int[] aRows, int[] aPointerB, int[] aPointerE,
            Collections.Array2D<T> b, T beta, Collections.Array2D<T> c);
    }
}
