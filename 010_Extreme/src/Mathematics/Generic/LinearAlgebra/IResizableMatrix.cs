/*
 * Declares in-place reshaping of a matrix: resizing, deleting rows or columns singly or as a run,
 * and appending, inserting or replacing them from a Vector<T> or Matrix<T>.
 */
namespace Extreme.Mathematics.Generic.LinearAlgebra
{
    /// <summary>
    /// Represents a matrix whose rows and columns can be added, removed and replaced.
    /// </summary>
    public interface IResizableMatrix<T>
    {
        void Resize(int rowCount, int columnCount);
        void DeleteRow(int row);
        void DeleteColumn(int column);
        /// <summary>
        /// The plural deletes take a start position and a count.
        /// </summary>
        void DeleteRows(int row, int count);
        void DeleteColumns(int column, int count);
        /// <summary>
        /// The parameterless appends take no data, unlike the overloads that take a
        /// Vector&lt;T&gt;.
        /// </summary>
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
        void ReplaceRows(int index, int count, Matrix<T> data);
        void ReplaceColumns(int index, int count, Matrix<T> data);
    }
}
