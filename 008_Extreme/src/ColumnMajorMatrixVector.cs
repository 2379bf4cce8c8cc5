/*
 * Column-oriented matrix–vector routines on single-precision values. Every method first hands the
 * output y, beta and a length to ETB.O, then walks the columns of matrix in order, 0 to columns -
 * 1. The plain variants pass each column to ETB.O together with y and x[i], which is multiplied by
 * alpha when alpha is given. The Transpose variants instead add to y[i] a value that ETB computes
 * from column i and x. The overloads differ only in whether x and y are slices or arrays and
 * whether alpha is present, and the IntoArray forms pass y's Values and Offset explicitly.
 */
using System;
using Extreme.Collections;
using S = System.Single;
using VectorSlice = Extreme.Collections.ArraySlice<float>;

namespace Extreme
{
    internal static class ColumnMajorMatrixVector
    {
        public static void Multiply(int rows, int columns, S alpha, Array2D<S> matrix, VectorSlice x, S beta, VectorSlice y)
        {
            // y goes through the beta step before any column is folded in, so that step sees only
            // the caller's prior contents of y.
            ETB.O(rows, beta, y);
            // x must hold at least columns entries, and each column call covers rows entries of y.
            // When columns is 0 the loop does nothing, so y stays as the beta step left it.
            for (int i = 0; i < columns; i++)
                ETB.O(rows, y, alpha * x[i], matrix.Column(i));
        }

        public static void Multiply(int rows, int columns, S alpha, Array2D<S> matrix, Array1D<S> x, S beta, VectorSlice y)
        {
            ETB.O(rows, beta, y);
            for (int i = 0; i < columns; i++)
                ETB.O(rows, y, alpha * x[i], matrix.Column(i));
        }

        public static void MultiplyIntoArray(int rows, int columns,
            S alpha, Array2D<S> matrix, VectorSlice x, S beta, Array1D<S> y)
        {
            ETB.O(rows, beta, y);
            for (int i = 0; i < columns; i++)
            {
                // Each column's Values and Offset are passed so that the call starts at that
                // column's first element rather than at the start of the backing array.
                Array1D<S> column = matrix.Column(i);
                ETB.O(rows,
                    y.Values, y.Offset,
                    alpha * x[i],
                    column.Values, column.Offset);
            }
        }

        public static void MultiplyIntoArray(int rows, int columns,
            S alpha, Array2D<S> matrix, Array1D<S> x, S beta, Array1D<S> y)
        {
            ETB.O(rows, beta, y);
            for (int i = 0; i < columns; i++)
            {
                Array1D<S> column = matrix.Column(i);
                ETB.O(rows,
                    y.Values, y.Offset,
                    alpha * x[i],
                    column.Values, column.Offset);
            }
        }

        /// <summary>
        /// No alpha is taken here, so x[i] reaches the column call unscaled, as if alpha were 1.
        /// </summary>
        public static void Multiply(int rows, int columns, Array2D<S> matrix,
            VectorSlice x, S beta, VectorSlice y)
        {
            ETB.O(rows, beta, y);
            for (int i = 0; i < columns; i++)
                ETB.O(rows, y, x[i], matrix.Column(i));
        }

        public static void Multiply(int rows, int columns, Array2D<S> matrix,
            Array1D<S> x, S beta, VectorSlice y)
        {
            ETB.O(rows, beta, y);
            for (int i = 0; i < columns; i++)
                ETB.O(rows, y, x[i], matrix.Column(i));
        }

        public static void MultiplyIntoArray(int rows, int columns, Array2D<S> matrix,
            VectorSlice x, S beta, Array1D<S> y)
        {
            ETB.O(rows, beta, y);
            for (int i = 0; i < columns; i++)
            {
                Array1D<S> column = matrix.Column(i);
                ETB.O(rows,
                    y.Values, y.Offset,
                    x[i],
                    column.Values, column.Offset);
            }
        }

        public static void MultiplyIntoArray(int rows, int columns, Array2D<S> matrix,
            Array1D<S> x, S beta, Array1D<S> y)
        {
            ETB.O(rows, beta, y);
            for (int i = 0; i < columns; i++)
            {
                Array1D<S> column = matrix.Column(i);
                ETB.O(rows,
                    y.Values, y.Offset,
                    x[i], column.Values, column.Offset);
            }
        }

        public static void TransposeMultiply(int rows, int columns,
            S alpha, Array2D<S> matrix, VectorSlice x, S beta, VectorSlice y)
        {
            // The beta step covers columns entries, not rows, because in the transposed product y
            // has one entry per column of matrix.
            ETB.O(columns, beta, y);
            for (int i = 0; i < columns; i++)
                y[i] += alpha * ETB.Z(rows, matrix.Column(i), x);
        }

        public static void TransposeMultiply(int rows, int columns,
            S alpha, Array2D<S> matrix, Array1D<S> x, S beta, VectorSlice y)
        {
            ETB.O(columns, beta, y);
            // With an Array1D x this overload calls ETB.O, where the slice overloads call ETB.Z.
            for (int i = 0; i < columns; i++)
                y[i] += alpha * ETB.O(rows, matrix.Column(i), x);
        }

        public static void TransposeMultiplyIntoArray(int rows, int columns,
            S alpha, Array2D<S> matrix, VectorSlice x, S beta, Array1D<S> y)
        {
            ETB.O(columns, beta, y);
            for (int i = 0; i < columns; i++)
                y[i] += alpha * ETB.Z(rows, matrix.Column(i), x);
        }

        public static void TransposeMultiplyIntoArray(int rows, int columns,
            S alpha, Array2D<S> matrix, Array1D<S> x, S beta, Array1D<S> y)
        {
            ETB.O(columns, beta, y);
            for (int i = 0; i < columns; i++)
                y[i] += alpha * ETB.O(rows, matrix.Column(i), x);
        }

        public static void TransposeMultiply(int rows, int columns, Array2D<S> matrix,
            VectorSlice x, S beta, VectorSlice y)
        {
            ETB.O(columns, beta, y);
            // There is no alpha factor here, so each y[i] gains the column value unscaled.
            for (int i = 0; i < columns; i++)
                y[i] += ETB.Z(rows, matrix.Column(i), x);
        }

        public static void TransposeMultiply(int rows, int columns, Array2D<S> matrix,
            Array1D<S> x, S beta, VectorSlice y)
        {
            ETB.O(columns, beta, y);
            for (int i = 0; i < columns; i++)
                y[i] += ETB.O(rows, matrix.Column(i), x);
        }

        public static void TransposeMultiplyIntoArray(int rows, int columns, Array2D<S> matrix,
            VectorSlice x, S beta, Array1D<S> y)
        {
            ETB.O(columns, beta, y);
            for (int i = 0; i < columns; i++)
                y[i] += ETB.Z(rows, matrix.Column(i), x);
        }

        public static void TransposeMultiplyIntoArray(int rows, int columns, Array2D<S> matrix,
            Array1D<S> x, S beta, Array1D<S> y)
        {
            ETB.O(columns, beta, y);
            for (int i = 0; i < columns; i++)
                y[i] += ETB.O(rows, matrix.Column(i), x);
        }
    }
}
