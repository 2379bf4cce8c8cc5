/*
 * Shape changes for a matrix of T: resize to new counts, and delete one row or column or a run of
 * them. Rows and columns can also be appended empty or from data, inserted at an index, or
 * replaced (count of them from index) by a matrix.
 */
namespace Extreme.Mathematics.LinearAlgebra;
public interface IResizableMatrix<T>
{
	void Resize(int rowCount, int columnCount);

	void DeleteRow(int row);

	void DeleteColumn(int column);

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

	void ReplaceRows(int index, int count, Matrix<T> data);

	void ReplaceColumns(int index, int count, Matrix<T> data);
}
