// Written for the MAT-file elements (010 DataElement.cs, ValueArray.cs, SparseArray.cs): the interface through which
// an array reads its stored parts as doubles, and the conversions MatFileDataElement declares abstract that those
// renderings of the elements do not hold (ToComplexMatrix, ToArray).
using System;
using System.IO;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.IO;

namespace Extreme
{
    /// <summary>A MAT-file data element whose values can be read as one linear run of doubles.</summary>
    interface ILinearArrayData
    {
        /// <summary>The values of the element, converted to <see cref="double"/>, in the order they are stored.</summary>
        double[] Data();
    }

    /// <summary>What the array elements share: the stored parts as doubles and the MATLAB (column-major) layout.</summary>
    static class MatFileArrays
    {
        /// <summary>The values of a stored part (the real or imaginary data of an array) as doubles.</summary>
        internal static double[] Values(MatFileDataElement part, int count)
        {
            var linear = part as ILinearArrayData;
            if (linear == null) throw new NotSupportedException();
            double[] values = linear.Data();
            if (values.Length < count) throw new InvalidDataException();
            return values;
        }

        /// <summary>The number of elements of an array with the given dimensions.</summary>
        internal static int Count(int[] dimensions)
        {
            int count = 1;
            foreach (int d in dimensions) count = checked(count * d);
            return count;
        }

        /// <summary>
        /// An array of <paramref name="elementType"/> with the given dimensions, element k of the stored (column-major)
        /// order set to <paramref name="value"/>(k): the first index runs fastest, as MATLAB stores its arrays.
        /// </summary>
        internal static Array Create(Type elementType, int[] dimensions, Func<int, object> value)
        {
            var result = Array.CreateInstance(elementType, dimensions);
            int count = Count(dimensions);
            var index = new int[dimensions.Length];
            for (int k = 0; k < count; k++)
            {
                result.SetValue(value(k), index);
                for (int d = 0; d < index.Length; d++)
                {
                    if (++index[d] < dimensions[d]) break;
                    index[d] = 0;
                }
            }
            return result;
        }

        /// <summary>Complex values from a real part and an optional imaginary part (zero where it is missing).</summary>
        internal static Complex<double>[] ComplexValues(MatFileDataElement realPart, MatFileDataElement imaginaryPart, int count)
        {
            double[] re = Values(realPart, count);
            double[] im = imaginaryPart == null ? null : Values(imaginaryPart, count);
            var result = new Complex<double>[count];
            for (int k = 0; k < count; k++)
                result[k] = new Complex<double>(re[k], im == null ? 0.0 : im[k]);
            return result;
        }
    }

    partial class DataElement<T>
    {
        /// <summary>A 1 x n complex matrix of the values (imaginary parts zero).</summary>
        public override Matrix<Complex<double>> ToComplexMatrix()
        {
            return Matrix.Create(1, data.Length, MatFileArrays.ComplexValues(this, null, data.Length),
                MatrixElementOrder.ColumnMajor, true, ArrayMutability.MutableValues);
        }
    }

    partial class ValueArray<T>
    {
        /// <summary>The complex matrix of the first two dimensions: the real part with the imaginary part, if any.</summary>
        public override Matrix<Complex<double>> ToComplexMatrix()
        {
            int count = dimensions[0] * dimensions[1];
            return Matrix.Create(dimensions[0], dimensions[1], MatFileArrays.ComplexValues(realPart, imaginaryPart, count),
                MatrixElementOrder.ColumnMajor, true, ArrayMutability.MutableValues);
        }

        /// <summary>
        /// An array with the element's dimensions: of <typeparamref name="T"/> for a real array (the stored values,
        /// which the file may hold in a narrower type, converted), of <see cref="Complex{T}"/> of double for a complex one.
        /// </summary>
        public override Array ToArray()
        {
            int count = MatFileArrays.Count(dimensions);
            if (imaginaryPart != null)
            {
                Complex<double>[] values = MatFileArrays.ComplexValues(realPart, imaginaryPart, count);
                return MatFileArrays.Create(typeof(Complex<double>), dimensions, k => values[k]);
            }
            Array stored = realPart.ToArray();
            if (stored.Length < count) throw new InvalidDataException();
            return MatFileArrays.Create(typeof(T), dimensions, k => Convert.ChangeType(stored.GetValue(k), typeof(T)));
        }
    }

    partial class SparseArray
    {
        /// <summary>The sparse complex matrix: the real part with the imaginary part, if any.</summary>
        public override Matrix<Complex<double>> ToComplexMatrix()
        {
            int[] rows = (int[])ir.ToArray();
            int[] columnIndex = (int[])jc.ToArray();
            int nnz = columnIndex[columnIndex.Length - 1];
            if (nnz < 0 || nnz > rows.Length) throw new InvalidDataException();
            Complex<double>[] values = MatFileArrays.ComplexValues(realPart, imaginaryPart, nnz);
            var matrix = Matrix.CreateSparse<Complex<double>>(dimensions[0], dimensions[1], nnz);
            for (int i = 0; i < columnIndex.Length - 1; i++)
                for (int j = columnIndex[i]; j < columnIndex[i + 1]; j++)
                    matrix.InsertEntry(values[j], rows[j], i);
            return matrix;
        }

        /// <summary>A dense two-dimensional array of the matrix: of double, or of <see cref="Complex{T}"/> of double for a complex one.</summary>
        public override Array ToArray()
        {
            int[] rows = (int[])ir.ToArray();
            int[] columnIndex = (int[])jc.ToArray();
            int nnz = columnIndex[columnIndex.Length - 1];
            if (nnz < 0 || nnz > rows.Length) throw new InvalidDataException();
            if (imaginaryPart != null)
            {
                Complex<double>[] values = MatFileArrays.ComplexValues(realPart, imaginaryPart, nnz);
                var result = new Complex<double>[dimensions[0], dimensions[1]];
                for (int i = 0; i < columnIndex.Length - 1; i++)
                    for (int j = columnIndex[i]; j < columnIndex[i + 1]; j++)
                        result[rows[j], i] = values[j];
                return result;
            }
            else
            {
                double[] values = MatFileArrays.Values(realPart, nnz);
                var result = new double[dimensions[0], dimensions[1]];
                for (int i = 0; i < columnIndex.Length - 1; i++)
                    for (int j = columnIndex[i]; j < columnIndex[i + 1]; j++)
                        result[rows[j], i] = values[j];
                return result;
            }
        }
    }
}
