/*
 * Presents one diagonal of a complex matrix as a vector view, forwarding every read, write and
 * writability check to that matrix. A positive offset selects a diagonal above the main one; zero
 * or a negative offset selects the main diagonal or one below it.
 */
using System;

namespace Extreme.Mathematics.LinearAlgebra.Complex
{
    sealed class ComplexDiagonalVector : ComplexVector
    {
        internal ComplexMatrix matrix;
        internal int index;

        /// <summary>
        /// The length is the number of cells on that diagonal; for a 3x4 matrix, offset 1 gives
        /// min(3, 3) = 3 and offset -1 gives min(2, 4) = 2.
        /// </summary>
        internal ComplexDiagonalVector(ComplexMatrix matrix, int index) :
            base(index > 0 ? 
            Math.Min(matrix.rowCount, matrix.columnCount - index) :
            Math.Min(matrix.rowCount + index, matrix.columnCount))
        {
            this.matrix = matrix;
            this.index = index;
        }

        public override bool IsComponentWritable(int index)
        {
            if (this.index > 0)
            {
                return matrix.IsComponentWritable(index, this.index + index);
            }
            else
            {
                return matrix.IsComponentWritable(index - this.index, index);
            }
        }

        public override DoubleComplex GetValue(int index)
        {
            if (this.index > 0)
            {
                // Element i maps to (i, offset + i) above the main diagonal and to (i - offset, i)
                // otherwise; offset -1 maps element 0 to cell (1, 0).
                return matrix[index, this.index + index];
            }
            else
            {
                return matrix[index - this.index, index];
            }
        }

        public override void SetValue(DoubleComplex value, int index)
        {
            if (this.index > 0)
            {
                matrix[index, this.index + index] = value;
            }
            else
            {
                matrix[index - this.index, index] = value;
            }
        }
    }
}
