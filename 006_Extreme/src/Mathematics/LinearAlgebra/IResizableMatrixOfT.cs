/*
 * Declares the generic counterpart of IResizableMatrix, whose members take Vector<T> and Matrix<T>
 * data so a matrix of element type T can be resized, trimmed, extended, or have rows and columns
 * inserted or replaced.
 */
using Extreme.Mathematics.Generic;
using Extreme.Collections;
using Extreme.Mathematics.Curves;

namespace Extreme.Mathematics.LinearAlgebra
{
    /// <summary>
    /// Interface defining members needed for an object that is mutable,
    /// i.e, may be resized.
    /// </summary>
    public interface IResizableMatrix<T>
    {
        void Resize(int rowCount, int columnCount);

        void DeleteRow(int row);

        void DeleteColumn(int column);

        /// <summary>
        /// Removes count consecutive rows, beginning at the zero-based index row.
        /// </summary>
        void DeleteRows(int row, int count);

        void DeleteColumns(int column, int count);

        void AppendRow();

        void AppendRow(Vector<T> data);
        void AppendColumn();

        void AppendColumn(Vector<T> data);

        void AppendRows(Matrix<T> data);

        void AppendColumns(Matrix<T> data);

        void InsertRow(int index, Vector<T> data);

        void InsertColumn(int index, Vector<T> data);

        void InsertRows(int index, Matrix<T> data);

        void InsertColumns(int index, Matrix<T> data);

        /// <summary>
        /// Replaces count rows, starting at index, with the rows of data.
        /// </summary>
        void ReplaceRows(int index, int count, Matrix<T> data);
        void ReplaceColumns(int index, int count, Matrix<T> data);
    }
}
