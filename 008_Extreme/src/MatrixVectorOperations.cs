/*
 * Computes y = beta * y + alpha * A * x and y = beta * y + alpha * A^T * x in single precision,
 * writing the result into y in place. There is one overload for each pairing of ArraySlice and
 * Array1D as x and y, and the forms that drop alpha use a factor of one. Each method first scales
 * y by beta through VectorOperations.Multiply. The plain product then adds x[i] times column i of
 * A into y, column by column. The transposed product instead adds the dot product of column i with
 * x into y[i]. rowCount and columnCount bound the work, not the sizes of the arrays.
 */
using Extreme.Collections;

namespace Extreme {
	static class MatrixVectorOperations {
		/// <summary>
		/// y must hold rowCount entries and x must hold columnCount entries. Only the first
		/// rowCount rows of each column take part.
		/// </summary>
		public static void Multiply(int rowCount, int columnCount, float alpha, Array2D<float> a, ArraySlice<float> x, 
			float beta, ArraySlice<float> y) {
			// y = beta * y
			VectorOperations.Multiply(rowCount, beta, y);

			// y += alpha * A * x
			for (int i = 0; i < columnCount; i++) {
				// Column i, scaled by alpha * x[i], is added to y in order. For example, with
				// rowCount 2, columnCount 3, alpha 2 and x = [1, 0, 3], y becomes beta * y + 2 *
				// column0 + 0 * column1 + 6 * column2.
				VectorOperations.Add(rowCount, y, alpha * x[i], a.Column(i));
			}
		}

		public static void Multiply(int rowCount, int columnCount, float alpha, Array2D<float> a, 
			Array1D<float> x, float beta, ArraySlice<float> y) {

			// y = beta * y
			VectorOperations.Multiply(rowCount, beta, y);

			// y += alpha * A * x
			for (int i = 0; i < columnCount; i++) {
				VectorOperations.Add(rowCount, y, alpha * x[i], a.Column(i));
			}
		}

		/// <summary>
		/// When y is an Array1D, its column update goes through the overload that takes backing
		/// arrays and offsets.
		/// </summary>
		public static void Multiply(int rowCount, int columnCount, float alpha, Array2D<float> a, 
			ArraySlice<float> x, float beta, Array1D<float> y) {

			// y = beta * y
			VectorOperations.Multiply(rowCount, beta, y);

			// y += alpha * A * x
			for (int i = 0; i < columnCount; i++) {
				Array1D<float> aColumn = a.Column(i);
				// This passes the backing array and offset of both y and the column, so the add
				// starts at each view's own offset.
				VectorOperations.Add(rowCount, y.Values, y.Offset, alpha * x[i], aColumn.Values, aColumn.Offset);
			}
		}

		public static void Multiply(int rowCount, int columnCount, float alpha, Array2D<float> a, 
			Array1D<float> x, float beta, Array1D<float> y) {

			// y = beta * y
			VectorOperations.Multiply(rowCount, beta, y);

			// y += alpha * A * x
			for (int i = 0; i < columnCount; i++) {
				Array1D<float> aColumn = a.Column(i);
				VectorOperations.Add(rowCount, y.Values, y.Offset, alpha * x[i], aColumn.Values, aColumn.Offset);
			}
		}
		#region Multiply without scale factor

		/// <summary>
		/// This is the same column sweep as the alpha overloads, except each column is scaled by
		/// x[i] alone.
		/// </summary>
		public static void Multiply(int rowCount, int columnCount, Array2D<float> a, ArraySlice<float> x, 
			float beta, ArraySlice<float> y) {

			// y = beta * y
			VectorOperations.Multiply(rowCount, beta, y);

			// y += A * x
			for (int i = 0; i < columnCount; i++) {
				VectorOperations.Add(rowCount, y, x[i], a.Column(i));
			}
		}

		public static void Multiply(int rowCount, int columnCount, Array2D<float> a, Array1D<float> x, 
			float beta, ArraySlice<float> y) {

			// y = beta * y
			VectorOperations.Multiply(rowCount, beta, y);

			// y += A * x
			for (int i = 0; i < columnCount; i++) {
				VectorOperations.Add(rowCount, y, x[i], a.Column(i));
			}
		}

		public static void Multiply(int rowCount, int columnCount, Array2D<float> a, ArraySlice<float> x, 
			float beta, Array1D<float> y) {

			// y = beta * y
			VectorOperations.Multiply(rowCount, beta, y);

			// y += A * x
			for (int i = 0; i < columnCount; i++) {
				Array1D<float> aColumn = a.Column(i);
				// The column is fetched once per iteration so that both its Values and Offset come
				// from the same view.
				VectorOperations.Add(rowCount, y.Values, y.Offset, x[i], aColumn.Values, aColumn.Offset);
			}
		}

		public static void Multiply(int rowCount, int columnCount, Array2D<float> a, Array1D<float> x, 
			float beta, Array1D<float> y) {

			// y = beta * y
			VectorOperations.Multiply(rowCount, beta, y);

			// y += A * x
			for (int i = 0; i < columnCount; i++) {
				Array1D<float> aColumn = a.Column(i);
				VectorOperations.Add(rowCount, y.Values, y.Offset, x[i], aColumn.Values, aColumn.Offset);
			}
		}
		#endregion
		#region Multiply with transposed matrix

		/// <summary>
		/// In the transposed form y holds columnCount entries and x holds rowCount entries, so the
		/// beta scaling covers columnCount entries of y. With rowCount 3 and columnCount 2, y has 2
		/// entries and x has 3.
		/// </summary>
		public static void MultiplyTransposed(int rowCount, int columnCount, float alpha, Array2D<float> a, ArraySlice<float> x, 
			float beta, ArraySlice<float> y) {
			
			// y = beta * y
			VectorOperations.Multiply(columnCount, beta, y);

			// y += alpha * A^T * x
			for (int i = 0; i < columnCount; i++) {
				// Each y[i] depends only on column i and x. It is built from the already scaled
				// y[i] plus alpha times the dot product of that column's first rowCount entries
				// with x.
				y[i] += alpha * VectorOperations.Dot(rowCount, a.Column(i), x);
			}
		}

		public static void MultiplyTransposed(int rowCount, int columnCount, float alpha, Array2D<float> a, 
			Array1D<float> x, float beta, ArraySlice<float> y) {

			// y = beta * y
			VectorOperations.Multiply(columnCount, beta, y);

			// y += alpha * A^T * x
			for (int i = 0; i < columnCount; i++) {
				y[i] += alpha * VectorOperations.Dot(rowCount, a.Column(i), x);
			}
		}

		public static void MultiplyTransposed(int rowCount, int columnCount, float alpha, Array2D<float> a, 
			ArraySlice<float> x, float beta, Array1D<float> y) {

			// y = beta * y
			VectorOperations.Multiply(columnCount, beta, y);

			// y += alpha * A^T * x
			for (int i = 0; i < columnCount; i++) {
				y[i] += alpha * VectorOperations.Dot(rowCount, a.Column(i), x);
			}
		}

		public static void MultiplyTransposed(int rowCount, int columnCount, float alpha, Array2D<float> a, 
			Array1D<float> x, float beta, Array1D<float> y) {

			// y = beta * y
			VectorOperations.Multiply(columnCount, beta, y);

			// y += alpha * A^T * x
			for (int i = 0; i < columnCount; i++) {
				y[i] += alpha * VectorOperations.Dot(rowCount, a.Column(i), x);
			}
		}
		#endregion
		#region Multiply with transposed matrix without scale factor

		/// <summary>
		/// These transposed overloads add the plain dot product without any alpha factor.
		/// </summary>
		public static void MultiplyTransposed(int rowCount, int columnCount, Array2D<float> a, ArraySlice<float> x, 
			float beta, ArraySlice<float> y) {

			// y = beta * y
			VectorOperations.Multiply(columnCount, beta, y);

			// y += A^T * x
			for (int i = 0; i < columnCount; i++) {
				y[i] += VectorOperations.Dot(rowCount, a.Column(i), x);
			}
		}

		public static void MultiplyTransposed(int rowCount, int columnCount, Array2D<float> a, Array1D<float> x,
			float beta, ArraySlice<float> y) {

			// y = beta * y
			VectorOperations.Multiply(columnCount, beta, y);

			// y += A^T * x
			for (int i = 0; i < columnCount; i++) {
				y[i] += VectorOperations.Dot(rowCount, a.Column(i), x);
			}
		}

		public static void MultiplyTransposed(int rowCount, int columnCount, Array2D<float> a, ArraySlice<float> x,
			float beta, Array1D<float> y) {

			// y = beta * y
			VectorOperations.Multiply(columnCount, beta, y);

			// y += A^T * x
			for (int i = 0; i < columnCount; i++) {
				y[i] += VectorOperations.Dot(rowCount, a.Column(i), x);
			}
		}

		public static void MultiplyTransposed(int rowCount, int columnCount, Array2D<float> a, Array1D<float> x,
			float beta, Array1D<float> y) {

			// y = beta * y
			VectorOperations.Multiply(columnCount, beta, y);

			// y += A^T * x
			for (int i = 0; i < columnCount; i++) {
				// Because the loop runs to columnCount, y entries beyond columnCount are left
				// untouched apart from whatever VectorOperations.Multiply does to them.
				y[i] += VectorOperations.Dot(rowCount, a.Column(i), x);
			}
		}
		#endregion
	}
}
