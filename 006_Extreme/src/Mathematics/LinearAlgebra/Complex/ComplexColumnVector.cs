using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra.Complex;

namespace Extreme.Mathematics.LinearAlgebra.Complex
{
    /// <summary>
    /// Represents a column vector of a complex matrix.
    /// </summary>
    /// <remarks>
    /// <para>Column vectors of complex matrix objects are instances of the
    /// <see cref="ComplexColumnVector"/> class. They
    /// are special vector objects, in that they are not instances of the
    /// <see cref="DenseVector"/> class or some other class with 
    /// public constructors. Also, they do not
    /// hold an array of data themselves, but read and write the data in the matrix from which
    /// they are derived.</para>
    /// <para>Changes made to the vector, are simultaneously made in the matrix. </para>
    /// </remarks>
    public sealed class ComplexColumnVector : ComplexVector
    {
        internal ComplexMatrix matrix;
        internal int column;
        internal int startRow;
        internal int rowStride;
        internal bool conjugate;

        internal ComplexColumnVector(ComplexMatrix m, int column, int startRow, int endRow, int rowStride, bool conjugate)
            : base(1 + (endRow - startRow) / rowStride)
        {
            this.matrix = m;
            this.column = column;
            this.startRow = startRow;
            this.rowStride = rowStride;
            this.conjugate = conjugate;
        }
        /// <summary>
        /// Returns a value indicating whether the component at the specified
        /// index is writable.
        /// </summary>
        /// <param name="index">The position of the component to check.</param>
        /// <returns><b>false</b> if the value is read-only, <b>true</b> otherwise.</returns>
        public override bool IsComponentWritable(int index)
        {
            return matrix.IsComponentWritable(startRow + index * rowStride, column);
        }
        public override DoubleComplex GetValue(int index)
        {
            return matrix.GetValue(startRow + index * rowStride, column);
        }
        public override void SetValue(DoubleComplex value, int index)
        {
            matrix.SetValue(value, startRow + index * rowStride, column);
        }

    }
}
