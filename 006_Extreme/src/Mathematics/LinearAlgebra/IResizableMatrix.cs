namespace Extreme.Mathematics.LinearAlgebra
{
    /// <summary>
    /// Represents a matrix that can be resized.
    /// </summary>
    public interface IResizableMatrix
    {
        /// <summary>
        /// Resizes the matrix.
        /// </summary>
        /// <param name="rowCount">The new number of rows.</param>
        /// <param name="columnCount">The new number of columns.</param>
        void Resize(int rowCount, int columnCount);

        /// <summary>
        /// Deletes a row.
        /// </summary>
        /// <param name="row">The zero-based index of the row to delete.</param>
        void DeleteRow(int row);

        /// <summary>
        /// Deletes a column.
        /// </summary>
        /// <param name="column">The zero-based index of the column to delete.</param>
        void DeleteColumn(int column);

        /// <summary>
        /// Deletes a bank of rows.
        /// </summary>
        /// <param name="row">The zero-based first row to delete.</param>
        /// <param name="count">The number of rows to delete.</param>
        void DeleteRows(int row, int count);

        /// <summary>
        /// Deletes a bank of columns.
        /// </summary>
        /// <param name="column">The zero-based first column to delete.</param>
        /// <param name="count">The number of columns to delete.</param>
        void DeleteColumns(int column, int count);

        /// <summary>
        /// Appends a row of zeros to the end of the matrix.
        /// </summary>
        void AppendRow();

        /// <summary>
        /// Appends a row to the end of the matrix.
        /// </summary>
        /// <param name="data">The data to append.</param>
        void AppendRow(Vector data);

        /// <summary>
        /// Appends a column of zeros to the end of the matrix.
        /// </summary>
        void AppendColumn();

        /// <summary>
        /// Appends a column to the end of the matrix.
        /// </summary>
        /// <param name="data">The data to append.</param>
        void AppendColumn(Vector data);

        /// <summary>
        /// Appends a number of rows to the end of the matrix.
        /// </summary>
        /// <param name="data">The data to append.</param>
        void AppendRows(Matrix data);

        /// <summary>
        /// Appends a number of columns to the end of the matrix.
        /// </summary>
        /// <param name="data">The data to append.</param>
        void AppendColumns(Matrix data);

        /// <summary>
        /// Inserts a row at the specified index.
        /// </summary>
        /// <param name="index">The location where the row is inserted.</param>
        /// <param name="data">The data to insert.</param>
        void InsertRow(int index, Vector data);

        /// <summary>
        /// Inserts a column at the specified index.
        /// </summary>
        /// <param name="index">The location where the column is inserted.</param>
        /// <param name="data">The data to insert.</param>
        void InsertColumn(int index, Vector data);

        /// <summary>
        /// Inserts a number of rows at the specified index.
        /// </summary>
        /// <param name="index">The location where the rows are inserted.</param>
        /// <param name="data">The data to insert.</param>
        void InsertRows(int index, Matrix data);

        /// <summary>
        /// Inserts a number of columns at the specified index.
        /// </summary>
        /// <param name="index">The location where the columns are inserted.</param>
        /// <param name="data">The data to insert.</param>
        void InsertColumns(int index, Matrix data);

        /// <summary>
        /// Replaces a number of rows at the specified index.
        /// </summary>
        /// <param name="index">The location where the rows are inserted.</param>
        /// <param name="count">The number of rows for the replacement.</param>
        /// <param name="data">The data for the replacement.</param>
        void ReplaceRows(int index, int count, Matrix data);

        /// <summary>
        /// Replaces a number of columns at the specified index.
        /// </summary>
        /// <param name="index">The location where the columns are inserted.</param>
        /// <param name="count">The number of columns for the replacement.</param>
        /// <param name="data">The data for the replacement.</param>
        void ReplaceColumns(int index, int count, Matrix data);
    }
}
