using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Security;
using System.Text;
using Extreme.Collections;

namespace Extreme.Mathematics.Generic {
	/// <summary>
	/// Represents a matrix.
	/// </summary>
	/// <typeparam name="T">The matrix element type.</typeparam>
	public abstract partial class Matrix<T> : LinearAlgebra.LinearOperator<T>,
		IFormattable, IDisposable, ISummarizable, IEquatable<Matrix<T>>, IDifferentiable, IStructuralEquatable {

		#region Methods

		/// <summary>
		/// Lines up a matrix and a vector by their indexes before an element-wise operation along
		/// one dimension, and returns the metadata the result should carry. The operand arguments
		/// are passed by ref because this method may replace them with realigned copies. Callers
		/// must go on using the returned operands, not the ones they passed in.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal static ArrayAttributes<T1> EnsureOperable<A, T1>(ref Matrix<T> a, ref Vector<A> b, int dimension, ref Matrix<T1> matrixToBeReset) {
			// The target must be writable before any realignment work starts, so a read-only
			// target fails early and no copies are made first.
			if (matrixToBeReset != null) {
				matrixToBeReset.EnsureWritable();
			}
			// This is the default result metadata: the matrix's attributes cloned for the result
			// element type T1. It is returned unchanged whenever no join is needed.
			var attributes = a.metaData.Clone<T1>();
			// An unindexed vector is matched by position alone, so the matrix keeps its own layout
			// and nothing is joined.
			var index = b.Index;

			if (index == null) {
				return attributes;
			}

			// Dimension 0 pairs the vector with the matrix rows. Any other value pairs it with the
			// columns.
			if (dimension == 0) {
				// When both sides share the same index instance, reference equality skips the
				// join. Equal but distinct index instances still go through the join.
				var rowIndex = a.RowIndex;
				// If the vector's index is not the left operand's row index.
				if (!ReferenceEquals(rowIndex, index)) {

					if (rowIndex != null) {
						if (index != null) {
							// Join the indices.
							int[] leftPositions;
							int[] rightPositions;
							// An outer join keeps every key from both sides. leftPositions and
							// rightPositions map each joined entry back to a position in the
							// matrix and in the vector. For example, row keys {a, b} joined with
							// vector keys {b, c} give {a, b, c}, with one position array per side.
							var joinedIndex = rowIndex.JoinWith(index,
								JoinType.Outer, out leftPositions, out rightPositions);

							// If the left operand index was modified.
							if (!ReferenceEquals(joinedIndex, rowIndex)) {
								// Only the rows are realigned here. The null argument leaves the
								// column layout untouched.
								a = a.Realign(leftPositions, null);
							}
							// If the right operand vector index was modified.
							if (!ReferenceEquals(joinedIndex, index)) {
								// The vector is re-read at the joined positions, so its element k
								// matches row k of the realigned matrix.
								b = b.GetValues(rightPositions, true);
							}
							// The metadata is taken from the matrix as it is after any
							// realignment, then given the joined row index.
							return a.metaData.Clone<T1>().WithRowIndex(joinedIndex);
						}
					}
					// When the matrix has no row index, it takes the vector's index, so the result
					// is labeled even though only one operand had labels.
					if (rowIndex == null) {
						return attributes.WithRowIndex(index);
					}
				}
			}
			else {
				var columnIndex = a.ColumnIndex;
				// If the vector's index is not the left operand's column index.
				if (!ReferenceEquals(columnIndex, index)) {

					if (columnIndex != null) {
						if (index != null) {
							// Join the indices.
							int[] leftPositions;
							int[] rightPositions;
							var joinedIndex = columnIndex.JoinWith(index,
								JoinType.Outer, out leftPositions, out rightPositions);

							// If the left operand's column index was modified.
							if (!ReferenceEquals(joinedIndex, columnIndex)) {
								// Only the columns are realigned here. The null argument leaves
								// the row layout untouched.
								a = a.Realign(null, leftPositions);
							}

							// If the right operand vector's index was modified.
							if (!ReferenceEquals(joinedIndex, index)) {
								b = b.GetValues(rightPositions, true);
							}

							// The result gets the joined column index. The row index comes from
							// the attributes cloned before the join.
							return attributes.Clone<T1>().WithColumnIndex(joinedIndex);
						}
					}
					// When the matrix has no column index, the vector's labels are used for the
					// result columns.
					if (columnIndex == null) {
						return attributes.WithColumnIndex(b.Index);
					}
					else {
						return attributes.WithColumnIndex(a.ColumnIndex);
					}
				}
			}

			// Reached when the indexes already match by reference, or the dimension's branch
			// returned nothing, so the matrix metadata is kept.
			return attributes;
		}

		/// <summary>
		/// Ensures that two matrices are operable on each other.
		/// </summary>
		/// <typeparam name="A">The element type of the right operand.</typeparam>
		/// <param name="left">The left input.</param>
		/// <param name="right">The right input.</param>
		/// <returns>
		/// The metadata of the result of an operation.
		/// </returns>
		/// <remarks>
		/// This method is internal because derived classes may implement additional checking.
		/// </remarks>
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal static ArrayAttributes<A> EnsureOperable<A>(ref Matrix<T> left, ref Matrix<A> right) {
			if (right != null) {
				right.EnsureWritable();
			}
			return left.metaData.Clone<A>();
		}

		#region Element-specific comparison operators

		/// <summary>
		/// Computes whether corresponding elements of two arrays are greater than each other.
		/// </summary>
		/// <param name="left">The left matrix.</param>
		/// <param name="right">The right matrix.</param>
		/// <returns>
		/// The element-by-element comparison result as a <see cref="Matrix&lt;bool>"/>.
		/// </returns>
		public static Matrix<bool> GreaterThan(Matrix<T> left, Matrix<T> right) {
			return GreaterThanInto(left, right, null);
		}

		/// <summary>
		/// Computes whether corresponding elements of two arrays are greater than each other into a
		/// pre-allocated target.
		/// </summary>
		/// <param name="left">The left matrix.</param>
		/// <param name="right">The right matrix.</param>
		/// <param name="result">
		/// The element-by-element comparison result. If set to <b>null</b>, a new matrix is allocated.
		/// </param>
		/// <returns>The element-by-element comparison result.</returns>
		public static Matrix<bool> GreaterThanInto(Matrix<T> left, Matrix<T> right, Matrix<bool> result) {
			if (left == null) {
				throw new ArgumentNullException("left");
			}
			if (right == null) {
				throw new ArgumentNullException("right");
			}

			// Dimensions are checked before EnsureOperable, so a size mismatch throws before the
			// target is touched.
			Guard.SameDimensions("left", left, "right", right);
			var metaData = Matrix<T>.EnsureOperable<T, bool>(ref left, ref right, ref result);

			// Whichever operand has the higher Precedence does the work. The AsLeft and AsRight
			// variants keep the operand order of the comparison. When precedences are equal, the
			// left operand is used.
			if (left.Precedence >= right.Precedence) {
				// Resize puts the joined metadata on the result, so it carries the index labels
				// computed above rather than those of whichever operand ran the core.
				return left.GreaterThanAsLeftCore(right, result).Resize(metaData);
			}
			else {
				return right.GreaterThanAsRightCore(left, result).Resize(metaData);
			}
		}

		/// <summary>
		/// Computes whether corresponding elements of two arrays are greater than each other into a
		/// pre-allocated target.
		/// </summary>
		/// <param name="right">The right matrix.</param>
		/// <param name="result">
		/// The element-by-element comparison result. If set to <b>null</b>, a new matrix is allocated.
		/// </param>
		/// <returns>The element-by-element comparison result.</returns>
		/// <remarks>
		/// Unlike other binary functions, it is the responsibility of the caller to ensure
		/// that the matrices are operable.
		/// </remarks>
		protected Matrix<bool> GreaterThanAsLeftCore(Matrix<T> right, Matrix<bool> result) {
			return MapAsFirstCore<T, bool>(Operations<T>.GreaterThan, right, result);
		}

		/// <summary>
		/// Computes whether corresponding elements of two arrays are greater than each other into a
		/// pre-allocated target.
		/// </summary>
		/// <param name="left">The left matrix.</param>
		/// <param name="result">
		/// The element-by-element comparison result. If set to <b>null</b>, a new matrix is allocated.
		/// </param>
		/// <returns>The element-by-element comparison result.</returns>
		protected Matrix<bool> GreaterThanAsRightCore(Matrix<T> left, Matrix<bool> result) {
			return MapAsSecondCore<T, bool>(Operations<T>.GreaterThan, left, result);
		}

		/// <summary>
		/// Unlike GreaterThanOrEqualToInto, this goes through the generic Map path rather than the
		/// precedence dispatch.
		/// </summary>
		public static Matrix<bool> GreaterThanOrEqualTo(Matrix<T> left, Matrix<T> right) {
			Func<T, T, bool> comparer = Operations<T>.GreaterThanOrEqual;
			return Map(comparer, left, right);
		}

		/// <summary>
		/// Computes whether corresponding elements of two arrays are greater than or equal to each other
		/// allowing for pre-allocating the resulting matrix.
		/// </summary>
		/// <param name="left">The left matrix.</param>
		/// <param name="right">The right matrix.</param>
		/// <param name="result">The pre-allocated target.</param>
		/// <returns>The element-by-element comparison result.</returns>
		/// <remarks>
		/// If <paramref name="result"/> is <b>null</b>, a new vector is allocated.
		/// </remarks>
		public static Matrix<bool> GreaterThanOrEqualToInto(Matrix<T> left, Matrix<T> right, Matrix<bool> result) {
			if (left == null) {
				throw new ArgumentNullException("left");
			}
			if (right == null) {
				throw new ArgumentNullException("right");
			}

			Guard.SameDimensions("left", left, "right", right);
			var metaData = Matrix<T>.EnsureOperable<T, bool>(ref left, ref right, ref result);

			if (left.Precedence >= right.Precedence) {
				return left.GreaterThanOrEqualToAsLeftCore(right, result).Resize(metaData);
			}
			else {
				return right.GreaterThanOrEqualToAsRightCore(left, result).Resize(metaData);
			}
		}

		/// <summary>
		/// Computes whether corresponding elements of two arrays are greater than or equal to each other
		/// into a pre-allocated target.
		/// </summary>
		/// <param name="right">The right matrix.</param>
		/// <param name="result">The pre-allocated target. If set to <b>null</b>, a new matrix is allocated.</param>
		/// <returns>The element-by-element comparison result.</returns>
		/// <remarks>
		/// Unlike other binary functions, it is the responsibility of the caller to ensure
		/// that the matrices are operable.
		/// </remarks>
		protected Matrix<bool> GreaterThanOrEqualToAsLeftCore(Matrix<T> right, Matrix<bool> result) {
			return MapAsFirstCore<T, bool>(Operations<T>.GreaterThanOrEqual, right, result);
		}

		/// <summary>
		/// Computes whether corresponding elements of two arrays are greater than or equal to each other
		/// into a pre-allocated target.
		/// </summary>
		/// <param name="left">The left matrix.</param>
		/// <param name="result">The pre-allocated target. If set to <b>null</b>, a new matrix is allocated.</param>
		/// <returns>The element-by-element comparison result.</returns>
		protected Matrix<bool> GreaterThanOrEqualToAsRightCore(Matrix<T> left, Matrix<bool> result) {
			return MapAsSecondCore<T, bool>(Operations<T>.GreaterThanOrEqual, left, result);
		}

		/// <summary>
		/// Computes whether corresponding elements of two arrays are less than each other.
		/// </summary>
		/// <param name="left">The left matrix.</param>
		/// <param name="right">The right matrix.</param>
		/// <returns>
		/// The element-by-element comparison result as a <see cref="Matrix&lt;bool>"/>.
		/// </returns>
		public static Matrix<bool> LessThan(Matrix<T> left, Matrix<T> right) {
			Func<T, T, bool> comparer = Operations<T>.LessThan;
			return Map(comparer, left, right);
		}

		/// <summary>
		/// Computes whether corresponding elements of two arrays are less than each other into a
		/// pre-allocated target.
		/// </summary>
		/// <param name="left">The left matrix.</param>
		/// <param name="right">The right matrix.</param>
		/// <param name="result">
		/// The element-by-element comparison result. If set to <b>null</b>, a new matrix is allocated.
		/// </param>
		/// <returns>The element-by-element comparison result.</returns>
		public static Matrix<bool> LessThanInto(Matrix<T> left, Matrix<T> right, Matrix<bool> result) {
			if (left == null) {
				throw new ArgumentNullException("left");
			}
			if (right == null) {
				throw new ArgumentNullException("right");
			}

			Guard.SameDimensions("left", left, "right", right);
			var metaData = Matrix<T>.EnsureOperable<T, bool>(ref left, ref right, ref result);

			if (left.Precedence >= right.Precedence) {
				return left.LessThanAsLeftCore(right, result).Resize(metaData);
			}
			else {
				return right.LessThanAsRightCore(left, result).Resize(metaData);
			}
		}

		/// <summary>
		/// Computes whether corresponding elements of two arrays are less than each other into a
		/// pre-allocated target.
		/// </summary>
		/// <param name="right">The right matrix.</param>
		/// <param name="result">
		/// The element-by-element comparison result. If set to <b>null</b>, a new matrix is allocated.
		/// </param>
		/// <returns>The element-by-element comparison result.</returns>
		/// <remarks>
		/// Unlike other binary functions, it is the responsibility of the caller to ensure
		/// that the matrices are operable.
		/// </remarks>
		protected Matrix<bool> LessThanAsLeftCore(Matrix<T> right, Matrix<bool> result) {
			return MapAsFirstCore<T, bool>(Operations<T>.LessThan, right, result);
		}

		/// <summary>
		/// Computes whether corresponding elements of two arrays are less than each other into a
		/// pre-allocated target.
		/// </summary>
		/// <param name="left">The left matrix.</param>
		/// <param name="result">
		/// The element-by-element comparison result. If set to <b>null</b>, a new matrix is allocated.
		/// </param>
		/// <returns>The element-by-element comparison result.</returns>
		protected Matrix<bool> LessThanAsRightCore(Matrix<T> left, Matrix<bool> result) {
			return MapAsSecondCore<T, bool>(Operations<T>.LessThan, left, result);
		}

		/// <summary>
		/// Computes whether corresponding elements of two arrays are less than or equal to each other.
		/// </summary>
		/// <param name="left">The left matrix.</param>
		/// <param name="right">The right matrix.</param>
		/// <returns>The element-by-element comparison result.</returns>
		public static Matrix<bool> LessThanOrEqualTo(Matrix<T> left, Matrix<T> right) {
			return LessThanOrEqualToInto(left, right, null);
		}

		/// <summary>
		/// Computes whether corresponding elements of two arrays are less than or equal to each other
		/// allowing for pre-allocating the resulting matrix.
		/// </summary>
		/// <param name="left">The left matrix.</param>
		/// <param name="right">The right matrix.</param>
		/// <param name="result">The pre-allocated target.</param>
		/// <returns>The element-by-element comparison result.</returns>
		/// <remarks>
		/// If <paramref name="result"/> is <b>null</b>, a new vector is allocated.
		/// </remarks>
		public static Matrix<bool> LessThanOrEqualToInto(Matrix<T> left, Matrix<T> right, Matrix<bool> result) {
			if (left == null) {
				throw new ArgumentNullException("left");
			}
			if (right == null) {
				throw new ArgumentNullException("right");
			}

			Guard.SameDimensions("left", left, "right", right);
			var metaData = Matrix<T>.EnsureOperable<T, bool>(ref left, ref right, ref result);

			if (left.Precedence >= right.Precedence) {
				return left.LessThanOrEqualToAsLeftCore(right, result).Resize(metaData);
			}
			else {
				return right.LessThanOrEqualToAsRightCore(left, result).Resize(metaData);
			}
		}

		/// <summary>
		/// Computes whether corresponding elements of two arrays are less than or equal to each other
		/// into a pre-allocated target.
		/// </summary>
		/// <param name="right">The right matrix.</param>
		/// <param name="result">The pre-allocated target.</param>
		/// <returns>The element-by-element comparison result.</returns>
		/// <remarks>
		/// Unlike other binary functions, it is the responsibility of the caller to ensure
		/// that the matrices are operable.
		/// </remarks>
		protected Matrix<bool> LessThanOrEqualToAsLeftCore(Matrix<T> right, Matrix<bool> result) {
			return MapAsFirstCore<T, bool>(Operations<T>.LessThanOrEqual, right, result);
		}

		/// <summary>
		/// Computes whether corresponding elements of two arrays are less than or equal to each other
		/// into a pre-allocated target.
		/// </summary>
		/// <param name="left">The left matrix.</param>
		/// <param name="result">The pre-allocated target.</param>
		/// <returns>The element-by-element comparison result.</returns>
		protected Matrix<bool> LessThanOrEqualToAsRightCore(Matrix<T> left, Matrix<bool> result) {
			return MapAsSecondCore<T, bool>(Operations<T>.LessThanOrEqual, left, result);
		}

		/// <summary>
		/// Computes whether corresponding elements of two arrays are equal to each other.
		/// </summary>
		/// <param name="left">The left matrix.</param>
		/// <param name="right">The right matrix.</param>
		/// <returns>The element-by-element comparison result.</returns>
		public static Matrix<bool> EqualTo(Matrix<T> left, Matrix<T> right) {
			Func<T, T, bool> comparer = Operations<T>.EqualTo;
			return Map(comparer, left, right);
		}

		/// <summary>
		/// Computes whether corresponding elements of two arrays are not equal to each other.
		/// </summary>
		/// <param name="left">The left matrix.</param>
		/// <param name="right">The right matrix.</param>
		/// <returns>The element-by-element comparison result.</returns>
		public static Matrix<bool> NotEqualTo(Matrix<T> left, Matrix<T> right) {
			// Inequality uses the element's own Equals and negates it, so NotEqualTo does not go
			// through the Operations<T> comparison used by EqualTo.
			Func<T, T, bool> notComparer = (a, b) => !(a.Equals(b));
			return Map(notComparer, left, right);
		}

		/// <summary>
		/// Computes whether matrix elements are greater than a given value.
		/// </summary>
		/// <param name="left">The matrix.</param>
		/// <param name="right">The comparison value.</param>
		/// <returns>
		/// The element-by-element comparison result as a <see cref="Matrix&lt;bool>"/>.
		/// </returns>
		public static Matrix<bool> GreaterThan(Matrix<T> left, T right) {
			return Map(e => Operations<T>.GreaterThan(e, right), left);
		}

		/// <summary>
		/// Computes whether matrix elements are greater than or equal to a given value.
		/// </summary>
		/// <param name="left">The matrix.</param>
		/// <param name="right">The comparison value.</param>
		/// <returns>
		/// The element-by-element comparison result as a <see cref="Matrix&lt;bool>"/>.
		/// </returns>
		public static Matrix<bool> GreaterThanOrEqualTo(Matrix<T> left, T right) {
			return Map(e => Operations<T>.GreaterThanOrEqual(e, right), left);
		}

		/// <summary>
		/// Computes whether matrix elements are less than a given value.
		/// </summary>
		/// <param name="left">The matrix.</param>
		/// <param name="right">The comparison value.</param>
		/// <returns>
		/// The element-by-element comparison result as a <see cref="Matrix&lt;bool>"/>.
		/// </returns>
		public static Matrix<bool> LessThan(Matrix<T> left, T right) {
			return Map(e => Operations<T>.LessThan(e, right), left);
		}

		/// <summary>
		/// Computes whether matrix elements are less than or equal to a given value.
		/// </summary>
		/// <param name="left">The matrix.</param>
		/// <param name="right">The comparison value.</param>
		/// <returns>
		/// The element-by-element comparison result as a <see cref="Matrix&lt;bool>"/>.
		/// </returns>
		public static Matrix<bool> LessThanOrEqualTo(Matrix<T> left, T right) {
			return Map(e => Operations<T>.LessThanOrEqual(e, right), left);
		}

		/// <summary>
		/// Computes whether matrix elements are equal to a given value.
		/// </summary>
		/// <param name="left">The matrix.</param>
		/// <param name="right">The comparison value.</param>
		/// <returns>
		/// The element-by-element comparison result as a <see cref="Matrix&lt;bool>"/>.
		/// </returns>
		public static Matrix<bool> EqualTo(Matrix<T> left, T right) {
			return Map(e => Operations<T>.EqualTo(e, right), left);
		}

		/// <summary>
		/// Computes whether matrix elements are not equal to a given value.
		/// </summary>
		/// <param name="left">The matrix.</param>
		/// <param name="right">The comparison value.</param>
		/// <returns>
		/// The element-by-element comparison result as a <see cref="Matrix&lt;bool>"/>.
		/// </returns>
		public static Matrix<bool> NotEqualTo(Matrix<T> left, T right) {
			// The element is the receiver of Equals here. With a reference element type T, a null
			// element would throw before the comparison.
			return Map(e => !(e.Equals(right)), left);
		}

		/// <summary>
		/// Computes whether a given value is greater than matrix elements.
		/// </summary>
		/// <param name="left">The comparison value.</param>
		/// <param name="right">The matrix.</param>
		/// <returns>
		/// The element-by-element comparison result as a <see cref="Matrix&lt;bool>"/>.
		/// </returns>
		public static Matrix<bool> GreaterThan(T left, Matrix<T> right) {
			return Map(e => Operations<T>.GreaterThan(left, e), right);
		}

		/// <summary>
		/// Computes whether a given value is greater than or equal to matrix elements.
		/// </summary>
		/// <param name="left">The comparison value.</param>
		/// <param name="right">The matrix.</param>
		/// <returns>
		/// The element-by-element comparison result as a <see cref="Matrix&lt;bool>"/>.
		/// </returns>
		public static Matrix<bool> GreaterThanOrEqualTo(T left, Matrix<T> right) {
			return Map(e => Operations<T>.GreaterThanOrEqual(left, e), right);
		}

		/// <summary>
		/// Computes whether a given value is less than matrix elements.
		/// </summary>
		/// <param name="left">The comparison value.</param>
		/// <param name="right">The matrix.</param>
		/// <returns>
		/// The element-by-element comparison result as a <see cref="Matrix&lt;bool>"/>.
		/// </returns>
		public static Matrix<bool> LessThan(T left, Matrix<T> right) {
			return Map(e => Operations<T>.LessThan(left, e), right);
		}

		/// <summary>
		/// Computes whether a given value is less than or equal to matrix elements.
		/// </summary>
		/// <param name="left">The comparison value.</param>
		/// <param name="right">The matrix.</param>
		/// <returns>
		/// The element-by-element comparison result as a <see cref="Matrix&lt;bool>"/>.
		/// </returns>
		public static Matrix<bool> LessThanOrEqualTo(T left, Matrix<T> right) {
			return Map(e => Operations<T>.LessThanOrEqual(left, e), right);
		}

		/// <summary>
		/// Computes whether a given value is equal to matrix elements.
		/// </summary>
		/// <param name="left">The comparison value.</param>
		/// <param name="right">The matrix.</param>
		/// <returns>
		/// The element-by-element comparison result as a <see cref="Matrix&lt;bool>"/>.
		/// </returns>
		public static Matrix<bool> EqualTo(T left, Matrix<T> right) {
			return Map(e => Operations<T>.EqualTo(left, e), right);
		}

		/// <summary>
		/// Computes whether a given value is not equal to matrix elements.
		/// </summary>
		/// <param name="left">The comparison value.</param>
		/// <param name="right">The matrix.</param>
		/// <returns>
		/// The element-by-element comparison result as a <see cref="Matrix&lt;bool>"/>.
		/// </returns>
		public static Matrix<bool> NotEqualTo(T left, Matrix<T> right) {
			return Map(e => !(e.Equals(left)), right);
		}

		/// <summary>
		/// Computes whether corresponding elements of two arrays are greater than each other.
		/// </summary>
		/// <param name="left">The left matrix.</param>
		/// <param name="right">The right matrix.</param>
		/// <returns>
		/// The element-by-element comparison result as a <see cref="Matrix&lt;bool>"/>.
		/// </returns>
		[SpecialName]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static Matrix<bool> op_DotGreater(Matrix<T> left, Matrix<T> right) {
			return GreaterThan(left, right);
		}

		/// <summary>
		/// Computes whether corresponding elements of two arrays are greater than or equal to each other.
		/// </summary>
		/// <param name="left">The left matrix.</param>
		/// <param name="right">The right matrix.</param>
		/// <returns>
		/// The element-by-element comparison result as a <see cref="Matrix&lt;bool>"/>.
		/// </returns>
		[SpecialName]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static Matrix<bool> op_DotGreaterEquals(Matrix<T> left, Matrix<T> right) {
			return GreaterThanOrEqualTo(left, right);
		}

		/// <summary>
		/// Computes whether corresponding elements of two arrays are less than each other.
		/// </summary>
		/// <param name="left">The left matrix.</param>
		/// <param name="right">The right matrix.</param>
		/// <returns>
		/// The element-by-element comparison result as a <see cref="Matrix&lt;bool>"/>.
		/// </returns>
		[SpecialName]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static Matrix<bool> op_DotLess(Matrix<T> left, Matrix<T> right) {
			return LessThan(left, right);
		}

		/// <summary>
		/// Computes whether corresponding elements of two arrays are less than or equal to each other.
		/// </summary>
		/// <param name="left">The left matrix.</param>
		/// <param name="right">The right matrix.</param>
		/// <returns>
		/// The element-by-element comparison result as a <see cref="Matrix&lt;bool>"/>.
		/// </returns>
		[SpecialName]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static Matrix<bool> op_DotLessEquals(Matrix<T> left, Matrix<T> right) {
			return LessThanOrEqualTo(left, right);
		}

		/// <summary>
		/// Computes whether corresponding elements of two arrays are equal to each other.
		/// </summary>
		/// <param name="left">The left matrix.</param>
		/// <param name="right">The right matrix.</param>
		/// <returns>
		/// The element-by-element comparison result as a <see cref="Matrix&lt;bool>"/>.
		/// </returns>
		[SpecialName]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static Matrix<bool> op_DotEquals(Matrix<T> left, Matrix<T> right) {
			return EqualTo(left, right);
		}

		/// <summary>
		/// Computes whether corresponding elements of two arrays are not equal to each other.
		/// </summary>
		/// <param name="left">The left matrix.</param>
		/// <param name="right">The right matrix.</param>
		/// <returns>
		/// The element-by-element comparison result as a <see cref="Matrix&lt;bool>"/>.
		/// </returns>
		[SpecialName]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static Matrix<bool> op_DotLessGreater(Matrix<T> left, Matrix<T> right) {
			return NotEqualTo(left, right);
		}

		/// <summary>
		/// Computes whether matrix elements are greater than a given value.
		/// </summary>
		/// <param name="left">The matrix.</param>
		/// <param name="right">The comparison value.</param>
		/// <returns>
		/// The element-by-element comparison result as a <see cref="Matrix&lt;bool>"/>.
		/// </returns>
		[SpecialName]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static Matrix<bool> op_DotGreater(Matrix<T> left, T right) {
			return GreaterThan(left, right);
		}

		/// <summary>
		/// Computes whether matrix elements are greater than or equal to a given value.
		/// </summary>
		/// <param name="left">The matrix.</param>
		/// <param name="right">The comparison value.</param>
		/// <returns>
		/// The element-by-element comparison result as a <see cref="Matrix&lt;bool>"/>.
		/// </returns>
		[SpecialName]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static Matrix<bool> op_DotGreaterEquals(Matrix<T> left, T right) {
			return GreaterThanOrEqualTo(left, right);
		}

		/// <summary>
		/// Computes whether matrix elements are less than a given value.
		/// </summary>
		/// <param name="left">The matrix.</param>
		/// <param name="right">The comparison value.</param>
		/// <returns>
		/// The element-by-element comparison result as a <see cref="Matrix&lt;bool>"/>.
		/// </returns>
		[SpecialName]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static Matrix<bool> op_DotLess(Matrix<T> left, T right) {
			return LessThan(left, right);
		}
		/// <summary>
		/// Computes whether matrix elements are less than or equal to a given value.
		/// </summary>
		/// <param name="left">The matrix.</param>
		/// <param name="right">The comparison value.</param>
		/// <returns>
		/// The element-by-element comparison result as a <see cref="Matrix&lt;bool>"/>.
		/// </returns>
		[SpecialName]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static Matrix<bool> op_DotLessEquals(Matrix<T> left, T right) {
			return LessThanOrEqualTo(left, right);
		}

		/// <summary>
		/// Computes whether matrix elements are equal to a given value.
		/// </summary>
		/// <param name="left">The matrix.</param>
		/// <param name="right">The comparison value.</param>
		/// <returns>
		/// The element-by-element comparison result as a <see cref="Matrix&lt;bool>"/>.
		/// </returns>
		[SpecialName]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static Matrix<bool> op_DotEquals(Matrix<T> left, T right) {
			return EqualTo(left, right);
		}

		/// <summary>
		/// Computes whether matrix elements are not equal to a given value.
		/// </summary>
		/// <param name="left">The matrix.</param>
		/// <param name="right">The comparison value.</param>
		/// <returns>
		/// The element-by-element comparison result as a <see cref="Matrix&lt;bool>"/>.
		/// </returns>
		[SpecialName]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static Matrix<bool> op_DotLessGreater(Matrix<T> left, T right) {
			return NotEqualTo(left, right);
		}

		/// <summary>
		/// Computes whether a given value is greater than matrix elements.
		/// </summary>
		/// <param name="left">The comparison value.</param>
		/// <param name="right">The matrix.</param>
		/// <returns>
		/// The element-by-element comparison result as a <see cref="Matrix&lt;bool>"/>.
		/// </returns>
		[SpecialName]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static Matrix<bool> op_DotGreater(T left, Matrix<T> right) {
			return GreaterThan(left, right);
		}

		/// <summary>
		/// Computes whether a given value is greater than or equal matrix elements.
		/// </summary>
		/// <param name="left">The comparison value.</param>
		/// <param name="right">The matrix.</param>
		/// <returns>
		/// The element-by-element comparison result as a <see cref="Matrix&lt;bool>"/>.
		/// </returns>
		[SpecialName]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static Matrix<bool> op_DotGreaterEquals(T left, Matrix<T> right) {
			return GreaterThanOrEqualTo(left, right);
		}

		/// <summary>
		/// Computes whether a given value is less than matrix elements.
		/// </summary>
		/// <param name="left">The comparison value.</param>
		/// <param name="right">The matrix.</param>
		/// <returns>
		/// The element-by-element comparison result as a <see cref="Matrix&lt;bool>"/>.
		/// </returns>
		[SpecialName]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static Matrix<bool> op_DotLess(T left, Matrix<T> right) {
			return LessThan(left, right);
		}

		/// <summary>
		/// Computes whether a given value is less than or equal to matrix elements.
		/// </summary>
		/// <param name="left">The comparison value.</param>
		/// <param name="right">The matrix.</param>
		/// <returns>
		/// The element-by-element comparison result as a <see cref="Matrix&lt;bool>"/>.
		/// </returns>
		[SpecialName]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static Matrix<bool> op_DotLessEquals(T left, Matrix<T> right) {
			return LessThanOrEqualTo(left, right);
		}

		/// <summary>
		/// Computes whether a given value is equal to matrix elements.
		/// </summary>
		/// <param name="left">The comparison value.</param>
		/// <param name="right">The matrix.</param>
		/// <returns>
		/// The element-by-element comparison result as a <see cref="Matrix&lt;bool>"/>.
		/// </returns>
		[SpecialName]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static Matrix<bool> op_DotEquals(T left, Matrix<T> right) {
			return EqualTo(left, right);
		}

		/// <summary>
		/// Computes whether a given value is not equal to matrix elements.
		/// </summary>
		/// <param name="left">The comparison value.</param>
		/// <param name="right">The matrix.</param>
		/// <returns>
		/// The element-by-element comparison result as a <see cref="Matrix&lt;bool>"/>.
		/// </returns>
		[SpecialName]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static Matrix<bool> op_DotLessGreater(T left, Matrix<T> right) {
			return NotEqualTo(left, right);
		}

		#endregion Element-specific comparison operators

		/// <summary>
		/// Returns the product of a vector and a matrix.
		/// </summary>
		/// <param name="vector">The vector.</param>
		/// <param name="matrix">The matrix.</param>
		/// <returns>The <see cref="LinearAlgebra.Vector"/> product.</returns>
		public static Vector<T> operator *(Vector<T> vector, Matrix<T> matrix) {
			// A vector times a matrix is computed as the transposed matrix times the vector. The
			// result comes back as a dense vector.
			return MultiplyInto(matrix, TransposeOperation.Transpose, vector, null).AsDenseVector();
		}

		/// <summary>
		/// The product of two matrices.
		/// </summary>
		/// <param name="matrix1">The first matrix.</param>
		/// <param name="matrix2">The second matrix.</param>
		/// <returns>The <see cref="LinearAlgebra.Matrix"/> product.</returns>
		public static Matrix<T> operator *(Matrix<T> matrix1, Matrix<T> matrix2) {
			return Matrix<T>.Multiply(matrix1, matrix2);
		}

		/// <summary>
		/// Returns the product of a matrix and a vector.
		/// </summary>
		/// <param name="matrix">The matrix.</param>
		/// <param name="vector">The vector.</param>
		/// <returns>The <see cref="LinearAlgebra.Vector"/> product.</returns>
		public static Vector<T> operator *(Matrix<T> matrix, Vector<T> vector) {
			return Matrix<T>.Multiply(matrix, vector);
		}

		/// <summary>
		/// Returns a <see cref="System.String"/> that represents this instance.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String"/> that represents this instance.
		/// </returns>
		public override string ToString() {
			return ToString(null, NumberFormatInfo.CurrentInfo);
		}

		/// <summary>
		/// Returns the text representation of the array using the given number format.
		/// </summary>
		/// <param name="format">The number format.</param>
		/// <returns>The formatted text.</returns>
		public string ToString(string format) {
			return ToString(format, NumberFormatInfo.CurrentInfo);
		}

		/// <summary>
		/// Returns a <see cref="System.String"/> that represents this instance.
		/// </summary>
		/// <param name="format">The number format.</param>
		/// <param name="formatProvider">The format provider.</param>
		/// <returns>
		/// A <see cref="System.String"/> that represents this instance.
		/// </returns>
		public string ToString(string format, IFormatProvider formatProvider) {
			if (formatProvider == null) {
				formatProvider = NumberFormatInfo.CurrentInfo;
			}

			// The capacity estimate allows about 8 characters per element. The StringBuilder grows
			// past it when needed.
			StringBuilder sb = new StringBuilder(RowCount * ColumnCount * 8);
			sb.Append('[');

			// Despite its name, the flag becomes true after the first row. From then on it puts
			// each later row on a new line, indented one space to line up under the opening
			// bracket.
			bool first = false;
			foreach (Vector<T> row in Rows) {
				if (first) {
					sb.Append(Environment.NewLine);
					sb.Append(' ');
				}
				else {
					first = true;
				}
				row.ToStringInternal(sb, format, formatProvider);
			}
			sb.Append(']');

			return sb.ToString();
		}

		/// <summary>
		/// When overridden in a derived class, sets the
		/// <see cref="T:System.Runtime.Serialization.SerializationInfo"/> with
		/// information about the exception.
		/// </summary>
		/// <param name="info">The <see cref="SerializationInfo"/> that holds
		/// the serialized object data about the exception being thrown.</param>
		/// <param name="context">The <see cref="StreamingContext"/> that
		/// contains contextual information about the source or destination.</param>
		[SecurityCritical]
		public override void GetObjectData(
			System.Runtime.Serialization.SerializationInfo info,
			System.Runtime.Serialization.StreamingContext context) {
			if (info == null) {
				throw new ArgumentNullException("info");
			}

			base.GetObjectData(info, context);

			// Needed for faster construction
			info.AddValue("rows", RowCount);
			info.AddValue("columns", ColumnCount);
		}

		#region Members of IEquatable<Matrix<T>>

		/// <summary>
		/// Indicates whether the current object is equal to another object of the same type.
		/// </summary>
		/// <param name="other">An object to compare with this object.</param>
		/// <returns>
		/// <c>True</c> if the current object is equal to the other parameter;
		/// otherwise, <c>false</c>.
		/// </returns>
		public virtual bool Equals(Matrix<T> other) {
			if (other == null) {
				return false;
			}
			if (ReferenceEquals(this, other)) {
				return true;
			}

			// If the row counts do not match, return false.
			if (RowCount != other.RowCount || ColumnCount != other.ColumnCount) {
				return false;
			}

			// Compare elements
			var otherEnumerator = other.Columns.GetEnumerator();
			foreach (var element in Columns) {
				otherEnumerator.MoveNext();
				var otherElement = otherEnumerator.Current;

				// Equality is decided per column by the vectors' own Equals, so the rules for
				// elements come from the vector type.
				if (!element.Equals(otherElement)) {
					return false;
				}
			}

			return true;
		}
		#endregion

		#region Members of IStructuralEquatable
		/// <summary>
		/// Determines whether an object is structurally equal to the current instance.
		/// </summary>
		/// <param name="other">The object to compare with the current instance.</param>
		/// <param name="comparer">An object that determines whether the current instance and other are equal.</param>
		/// <returns>
		/// <c>True</c> if the two objects are equal; otherwise, <c>false</c>.
		/// </returns>
		public bool Equals(object other, IEqualityComparer comparer) {
			var otherMatrix = other as Matrix<T>;

			// If other is null, return false
			if (otherMatrix == null) {
				return false;
			}

			if (ReferenceEquals(this, otherMatrix)) {
				return true;
			}

			// If the sizes do not match, return false.
			if (RowCount != otherMatrix.RowCount || ColumnCount != otherMatrix.ColumnCount) {
				return false;
			}

			// Compare elements
			var otherEnumerator = otherMatrix.Columns.GetEnumerator();
			foreach (var element in Columns) {
				otherEnumerator.MoveNext();
				var otherElement = otherEnumerator.Current;

				// The comparer is passed down to each column, so the caller's equality rule
				// applies to the elements.
				if (!element.Equals(otherElement, comparer)) {
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Returns a hash code for the current instance.
		/// </summary>
		/// <param name="comparer">An object that computes the hash code of the current object.</param>
		/// <returns>
		/// A hash code for the current instance.
		/// </returns>
		public int GetHashCode(IEqualityComparer comparer) {
			// The shape is hashed first, so a 2x3 and a 3x2 matrix with the same elements in
			// column order still hash differently. Elements are combined in column-major order,
			// which matches the column order used by Equals.
			var result = ArrayMath.CombineHashCodes(comparer.GetHashCode(RowCount), comparer.GetHashCode(ColumnCount));
			foreach (var column in Columns) {
				foreach (var element in column) {
					result = ArrayMath.CombineHashCodes(result, comparer.GetHashCode(element));
				}
			}
			return result;
		}
		#endregion
		#endregion Methods

		#region Members of ISummarizable

		/// <summary>
		/// Returns a summary of the instance.
		/// </summary>
		/// <returns>The summary.</returns>
		public string Summarize() {
			// Uses the library-wide default summary options.
			return Summarize(NumericsConfiguration.SummaryOptions);
		}

		/// <summary>
		/// Non-formattable items fall back to plain ToString. A null item prints as "NA", so
		/// missing values stay visible and do not throw.
		/// </summary>
		private static string FormatItem(object item, string numberFormat, IFormatProvider formatProvider) {
			var itemAsFormattable = item as IFormattable;
			if (itemAsFormattable == null) {
				return (item ?? "NA").ToString();
			}
			return itemAsFormattable.ToString(numberFormat, formatProvider);
		}

		/// <summary>
		/// Returns a summary of the instance.
		/// </summary>
		/// <param name="options">The summary options.</param>
		/// <returns>The summary.</returns>
		public string Summarize(SummaryOptions options) {
			// The initial capacity is only an estimate from the options. The StringBuilder grows
			// past it when needed.
			var result = new StringBuilder(options.Width * options.MaxRows);

			result.AppendFormat(
				"{0}x{1} {2}{3}",
				RowCount, ColumnCount, GetType().Name, Environment.NewLine);

			string numberFormat = options.NumberFormat;
			IFormatProvider formatProvider = null;

			// Compute column width and heading width
			int columnIndexDepth = ColumnIndex == null ? 0 : ColumnIndex.Depth;
			int headingCountY = RowCount + columnIndexDepth;
			int rowIndexDepth = RowIndex == null ? 0 : RowIndex.Depth;
			int headingCountX = ColumnCount + rowIndexDepth;
			var formattedItems = new string[headingCountY, headingCountX];
			int[] columnWidths = new int[headingCountX];

			// On the first pass, maxWidth holds the widest label on either axis. That width then
			// becomes the width of the row-label column.
			int maxWidth = 0;

			// Write column index labels
			if (ColumnIndex != null) {
				for (int column = 0; column < ColumnCount; column++) {
					string formattedItem = ColumnIndex[column].ToString();
					// Column labels go in the first header row only, shifted right past the
					// row-label columns.
					formattedItems[0, column + rowIndexDepth] = formattedItem;
					maxWidth = Math.Max(maxWidth, formattedItem.Length);
				}
			}
			// Write row index labels
			if (RowIndex != null) {
				for (int row = 0; row < RowCount; row++) {
					// The trailing colon separates each row label from that row's values, and it
					// counts toward the label width.
					string item = RowIndex[row].ToString() + ":";
					formattedItems[row + columnIndexDepth, 0] = item;
					maxWidth = Math.Max(maxWidth, item.Length);
				}
			}
			// When there is no row index, this slot is the first data column, and the loop below
			// overwrites it.
			columnWidths[0] = maxWidth;
			for (int column = 0; column < ColumnCount; column++) {
				// Reset max width with new index
				if (columnIndexDepth > 0) {
					maxWidth = formattedItems[0, column + rowIndexDepth].Length;
				}
				else {
					maxWidth = 0;
				}

				for (int row = 0; row < RowCount; row++) {
					string formattedItem;
					// A null formatProvider is passed, so the number format is applied with the
					// formatting defaults of the element type.
					formattedItem = FormatItem(GetValue(row, column), numberFormat, formatProvider);

					formattedItems[row + columnIndexDepth, column + rowIndexDepth] = formattedItem;
					maxWidth = Math.Max(maxWidth, formattedItem.Length);

				}
				// The extra 1 leaves at least one space between adjacent columns, because every
				// cell is right-aligned within its width.
				columnWidths[column + rowIndexDepth] = maxWidth + 1;
			}

			if (columnIndexDepth > 0) {
				// Blank padding is written over the row-label columns, so the column headers sit
				// above their data.
				for (int i = 0; i < rowIndexDepth; i++) {
					result.Append(' ', columnWidths[i]);
				}
				for (int column = rowIndexDepth; column < headingCountX; column++) {
					string item = formattedItems[0, column];
					// A zero or negative gap means the item already fills the width, so no padding
					// is added.
					int count = columnWidths[column] - item.Length;
					if (count > 0) {
						result.Append(' ', count);
					}

					result.Append(item);
				}
				result.Append(Environment.NewLine);
			}
			// Data rows start after the header rows and print the row label first, right-aligned
			// to the label column width.
			for (int row = columnIndexDepth; row < headingCountY; row++) {
				string item;
				int count;
				if (rowIndexDepth > 0) {
					item = formattedItems[row, 0];
					count = columnWidths[0] - item.Length;
					if (count > 0) {
						result.Append(' ', count);
					}
					result.Append(item);
				}

				for (int column = rowIndexDepth; column < headingCountX; column++) {
					item = formattedItems[row, column];
					count = columnWidths[column] - item.Length;
					if (count > 0) {
						result.Append(' ', count);
					}

					result.Append(item);
				}
				result.Append(Environment.NewLine);
			}
			return result.ToString();
		}
		#endregion

		#region Members of IDisposable
		/// <summary>
		/// Releases unmanaged and - optionally - managed resources
		/// </summary>
		protected virtual void Dispose(bool disposing) {
		}
		/// <summary>
		/// Performs application-defined tasks associated with freeing,
		/// releasing, or resetting unmanaged resources.
		/// </summary>
		public void Dispose() {
			// Dispose(true) is the only shown call. The base implementation does nothing, so
			// derived types own any cleanup.
			Dispose(true);
		}
		#endregion // Members of IDisposable

		#region Internal methods

		/// <summary>
		/// Despite its name, this replaces the metadata outright and does not change the element
		/// storage. It returns this so it can be chained after a core operation.
		/// </summary>
		internal Matrix<T> Resize(ArrayAttributes<T> attributes) {
			metaData = attributes;
			return this;
		}

		/// <summary>
		/// Fills only the indexes this matrix lacks, taking them from the operand. An index already
		/// present is never overwritten.
		/// </summary>
		internal Matrix<T> Resize<A>(Matrix<A> operand) {
			if (this.RowIndex == null) {
				if (this.ColumnIndex == null) {
					metaData = metaData.WithIndexes(operand.RowIndex, operand.ColumnIndex);
				}
				else {
					metaData = metaData.WithRowIndex(operand.RowIndex);
				}
			}
			else if (this.ColumnIndex == null) {
				metaData = metaData.WithColumnIndex(operand.ColumnIndex);
			}
			return this;
		}

		internal Matrix<T> Resize<A, T1>(Matrix<A> operand1, Matrix<T1> operand2) {
			if (this.RowIndex == null) {
				if (this.ColumnIndex == null) {
					// The first operand's index wins, and the second is used only where the first
					// has none on that axis.
					metaData = metaData.WithIndexes(
						operand1.RowIndex ?? operand2.RowIndex,
						operand1.ColumnIndex ?? operand2.ColumnIndex);
				}
				else {
					metaData = metaData.WithRowIndex(operand1.RowIndex ?? operand2.RowIndex);
				}
			}
			else if (this.ColumnIndex == null) {
				metaData = metaData.WithColumnIndex(operand1.ColumnIndex ?? operand2.ColumnIndex);
			}
			return this;
		}

		/// <summary>
		/// Replaces both indexes unconditionally, including with null.
		/// </summary>
		internal void Resize(IIndex rowIndex, IIndex columnIndex) {
			metaData = metaData.WithIndexes(rowIndex, columnIndex);
		}
		#endregion

		#region DataFrame methods
		/// <summary>
		/// Converts the matrix to a data frame.
		/// </summary>
		/// <typeparam name="R">The type of the row index entries.</typeparam>
		/// <typeparam name="C">The type of the column index entries.</typeparam>
		/// <returns>The resulting data frame.</returns>
		public DataFrame<R, C> ToDataFrame<R, C>() {
			// An index whose entry type does not match R or C becomes null through the as cast,
			// instead of throwing.
			return DataFrame.FromMatrix<R, C, T>(
				this,
				RowIndex as Index<R>,
				ColumnIndex as Index<C>);
		}

		/// <summary>
		/// Converts the matrix to a data frame.
		/// </summary>
		/// <typeparam name="R">The type of the row index entries.</typeparam>
		/// <typeparam name="C">The type of the column index entries.</typeparam>
		/// <param name="rowIndex">The row index of the resulting data frame.</param>
		/// <param name="columnIndex">The column index of the resulting data frame.</param>
		/// <returns>The resulting data frame.</returns>
		public DataFrame<R, C> ToDataFrame<R, C>(Index<R> rowIndex, Index<C> columnIndex) {
			return DataFrame.FromMatrix<R, C, T>(
				this,
				rowIndex,
				columnIndex);
		}
		#endregion
	}
}
