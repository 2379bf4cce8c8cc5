namespace Extreme.Mathematics.LinearAlgebra.Complex
{
    /// <summary>
    /// A view onto one matrix row; reads and writes go straight to the matrix, so changes show in
    /// both.
    /// </summary>
    internal sealed class ComplexRowVector : ComplexVector
    {
        /// <summary>
        /// The matrix that holds the data for this vector.
        /// </summary>
        internal ComplexMatrix matrix;

        /// <summary>
        /// The row index within the matrix.
        /// </summary>
        internal int row;

        /// <summary>
        /// The column index within the matrix where this
        /// vector begins.
        /// </summary>
        internal int startColumn;

        /// <summary>
        /// The column stride of the row within the matrix.
        /// </summary>
        internal int stride = 1;

        /// <summary>
        /// If <c>true</c>, the vector is a conjugate transposition.
        /// </summary>
        internal bool conjugate;

        /// <summary>
        /// Length counts the columns from startColumn through endColumn taken every columnStride.
        /// Example: columns 1 to 7 with stride 3 give 3 entries.
        /// </summary>
        internal ComplexRowVector(ComplexMatrix m, int row,
            int startColumn, int endColumn, int columnStride, bool conjugate)
            : base(1 + (endColumn - startColumn) / columnStride)
        {
            matrix = m;
            this.row = row;
            this.startColumn = startColumn;
            this.stride = columnStride;
            this.conjugate = conjugate;
        }

        /// <summary>
        /// Determines whether a vector element is writable.
        /// </summary>
        /// <param name="index">
        /// The index of the vector element to check.
        /// </param>
        /// <returns>
        /// <c>true</c> if the element has <c>write</c> access; otherwise,
        /// <c>false</c>.
        /// </returns>
        public override bool IsComponentWritable(int index)
        {
            // Vector index i maps to column startColumn + i * stride of the row.
            return matrix.IsComponentWritable(row, startColumn + index * stride);
        }

        /// <summary>
        /// Gets the specified vector element.
        /// </summary>
        /// <param name="index">
        /// The index of the vector element to get.
        /// </param>
        /// <returns>
        /// The value of the specified vector element.
        /// </returns>
        public override DoubleComplex GetValue(int index)
        {
            DoubleComplex value = matrix[row, startColumn + index * stride];
            return conjugate ? new DoubleComplex(value.Re, -value.Im) : value;
        }

        /// <summary>
        /// Sets the specified vector element.
        /// </summary>
        /// <param name="value">
        /// The value to be assigned to the vector element.
        /// </param>
        /// <param name="index">
        /// The index of the vector element to set.
        /// </param>
        public override void SetValue(DoubleComplex value, int index)
        {
            matrix[row, startColumn + index * stride] = conjugate ? new DoubleComplex(value.Re, -value.Im) : value;
        }
    }
}
