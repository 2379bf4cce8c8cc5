using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Permissions;
using Extreme.Collections;
using Extreme.Mathematics.LinearAlgebra.Implementation;

namespace Extreme.Mathematics.LinearAlgebra
{
	/// <summary>
	/// Represents a band matrix.
	/// </summary>
	/// <typeparam name="T">The type of the elements of the matrix.</typeparam>
	[Serializable()]
	[DebuggerTypeProxy(typeof(BandMatrix<>.DebugView))]
	public sealed class BandMatrix<T> : Matrix<T>, ISerializable
	{
		/// <summary>
		/// Band values live in a slanted column-major array; matrix element (i, j) sits at band row
		/// i - j + UpperBandwidth of column j, so each matrix column keeps one storage column and
		/// each diagonal keeps one storage row.
		/// </summary>
		private BandStorage<T> storage;

		/// <summary>
		/// The band widths are fixed at construction; every index translation below assumes they
		/// match the layout of the storage array.
		/// </summary>
		private readonly int lowerBandwidth;
		private readonly int upperBandwidth;

		[Obsolete("Use the corresponding Matrix<T>.CreateBanded() method instead.")]
		internal BandMatrix(int rowCount, int columnCount, int lowerBandwidth, int upperBandwidth, bool allocateForLUDecomposition)
			: base(rowCount, columnCount, ArrayAttributes.Default | ArrayAttributes.Full)
		{
			// Make sure the parameters are within reasonable bounds as required by the storage scheme
			this.lowerBandwidth = Math.Min(rowCount - 1, lowerBandwidth);
			// Clamping keeps the band inside the matrix: a 3x5 matrix asked for a lower band of 10
			// keeps 2, because no row lies below row 2.
			this.upperBandwidth = Math.Min(columnCount - 1, upperBandwidth);

			// The storage gets the clamped widths, so its row count and the fields stay in step;
			// the LU flag reserves extra room that the banded LU factorization writes into.
			storage = new BandStorage<T>(columnCount, this.lowerBandwidth, this.upperBandwidth, allocateForLUDecomposition);
			// Structure is derived from the clamped widths, so a matrix with a lower band of zero
			// becomes upper triangular.
			this.ArrayAttributes = (ArrayAttributes.Default | this.DetermineStructureAttributes());
		}

		[Obsolete("Use the corresponding Matrix<T>.CreateUpper/LowerBanded() method instead.")]
		internal BandMatrix(MatrixTriangle storedTriangle, int rows, int columns, int bandwidth, MatrixDiagonal unitDiagonal)
			: base(rows, columns, ArrayAttributes.Default | ArrayAttributes.Full)
		{
			// Convert the storedTriangle parameter to bandwidths
			if (storedTriangle == MatrixTriangle.Upper)
			{
				// Only one side of the diagonal is stored; the other width is zero, so every index
				// mapping here treats that side as empty.
				this.lowerBandwidth = 0;
				this.upperBandwidth = bandwidth;
			}
			else if (storedTriangle == MatrixTriangle.Lower)
			{
				this.lowerBandwidth = bandwidth;
				this.upperBandwidth = 0;
			}
			else
			{
				// Only Upper and Lower give a layout for one-sided band storage; any other
				// triangle value is rejected before storage is allocated.
				throw new ArgumentOutOfRangeException("storedTriangle");
			}

			// Allocated without LU space, because a triangular band is solved directly and never
			// factored with LU.
			storage = new BandStorage<T>(columns, lowerBandwidth, upperBandwidth, false);
			// The attributes record the stored triangle and unit diagonal so that GetValue,
			// SetValue and the solvers treat the diagonal as implied ones where asked.
			this.ArrayAttributes = ArrayAttributes.FromTriangleAndDiagonalAndOrder(storedTriangle, unitDiagonal, MatrixElementOrder.ColumnMajor);
		}

		internal BandMatrix(MatrixTriangle storedTriangle, int rows, int columns, int bandwidth, MatrixDiagonal unitDiagonal, Array2D<T> values)
			: base(rows, columns, ArrayAttributes.Default | ArrayAttributes.FromTriangleAndDiagonal(storedTriangle, unitDiagonal))
		{
			// Both widths are set to the bandwidth even though values exist on one side only; the
			// storage offset below decides which side the slanted array really holds.
			this.lowerBandwidth = bandwidth;
			this.upperBandwidth = bandwidth;

			// An upper layout needs the storage to offset by the bandwidth so the diagonal lands
			// on band row "bandwidth"; a lower layout puts the diagonal on band row 0.
			if (storedTriangle == MatrixTriangle.Upper)
			{
				this.storage = new BandStorage<T>(bandwidth, values);
			}
			else
			{
				this.storage = new BandStorage<T>(0, values);
			}
		}

		/// <summary>
		/// Symmetric form: only the upper triangle is stored, with a storage upper width equal to
		/// the bandwidth.
		/// </summary>
		internal BandMatrix(int rows, int bandwidth)
			: base(rows, rows, ArrayAttributes.Default | ArrayAttributes.Symmetric | ArrayAttributes.StoredInUpperTriangle)
		{
			// The storage has no lower band; reads below the diagonal are mirrored into the upper
			// triangle by swapping row and column in GetValue and SetValue.
			this.storage = new BandStorage<T>(ColumnCount, 0, bandwidth, false);
			// Both reported widths equal the bandwidth because the represented matrix is full on
			// both sides even though only half is stored.
			this.lowerBandwidth = bandwidth;
			this.upperBandwidth = bandwidth;
		}

		/// <summary>
		/// Wraps a caller-owned array in the LAPACK band layout; rowOffset and leadingDimension
		/// describe where the band starts and how far apart the columns are.
		/// </summary>
		internal BandMatrix(int rows, int columns, int lowerBandwidth, int upperBandwidth, T[] values, int rowOffset, int leadingDimension)
			: base(rows, columns, ArrayAttributes.Default | ArrayAttributes.Full)
		{
			this.lowerBandwidth = lowerBandwidth;
			this.upperBandwidth = upperBandwidth;

			// The array is not copied here, so later writes through the matrix land in the
			// caller's array.
			this.storage = new BandStorage<T>(upperBandwidth, values, rowOffset, leadingDimension);
			this.ArrayAttributes = (ArrayAttributes.Default | this.DetermineStructureAttributes());
		}

		/// <summary>
		/// Used by Extract to view existing storage as a band; the caller's attributes, such as
		/// mutability, are merged with those derived from the widths.
		/// </summary>
		internal BandMatrix(Int32 rowCount, Int32 columnCount, Int32 lowerBandwidth, Int32 upperBandwidth, Array2D<T> values, ArrayAttributes arrayAttributes)
			: base(rowCount, columnCount, ArrayAttributes.Default | ArrayAttributes.Full)
		{
			this.lowerBandwidth = lowerBandwidth;
			this.upperBandwidth = upperBandwidth;

			// Only the upper width is passed to the storage, because the slanted index for element
			// (i, j) depends on ku alone; kl only limits which rows are valid.
			this.storage = new BandStorage<T>(upperBandwidth, values);
			this.ArrayAttributes = (ArrayAttributes.Default | arrayAttributes | this.DetermineStructureAttributes());
		}

		/// <summary>
		/// Serialization stores the raw value array, its offset and both widths; the leading
		/// dimension is rebuilt from the widths and the structure.
		/// </summary>
		private BandMatrix(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			int kl = info.GetInt32("kl");
			int ku = info.GetInt32("ku");
			this.lowerBandwidth = kl;
			this.upperBandwidth = ku;
			int offset = info.GetInt32("offset");
			int leadingDimension;
			
			// Symmetric storage holds only the diagonal and the ku upper diagonals, so each column
			// needs ku + 1 slots; for ku = 2 that is 3.
			if (this.Structure == MatrixStructure.Symmetric)
			{
				leadingDimension = ku + 1;
			}
			else
			{
				// General storage holds kl lower diagonals, the main diagonal and ku upper ones;
				// kl = 1 and ku = 2 give a leading dimension of 4. This assumes the value array
				// held no extra LU rows when it was written.
				leadingDimension = (ku + kl + 1);
			}
			T[] values = (T[])info.GetValue("values", typeof(T[]));
			// The restored values are wrapped in place and not copied.
			storage = new BandStorage<T>(ku, values, offset, leadingDimension);
		}

		/// <summary>
		/// A band with no lower diagonals is upper triangular, and one with no upper diagonals is
		/// lower triangular; the lower-width test runs first, so a purely diagonal band counts as
		/// upper.
		/// </summary>
		private ArrayAttributes DetermineStructureAttributes()
		{
			if (LowerBandwidth == 0)
				return ArrayAttributes.FromTriangle(MatrixTriangle.Upper) | ArrayAttributes.FromStoredTriangle(MatrixTriangle.Upper);

			if (UpperBandwidth == 0)
				return ArrayAttributes.FromTriangle(MatrixTriangle.Lower) | ArrayAttributes.FromStoredTriangle(MatrixTriangle.Lower);

			return ArrayAttributes.FromStructure(MatrixStructure.General);
		}

		private Int32 GetFirstRowForColumn(Int32 column)
		{
			// First matrix row holding a stored value in this column: for ku = 2, column 5 begins
			// at row 3 and column 1 at row 0.
			return Math.Max(0, column - upperBandwidth);
		}

		private Int32 GetLastRowForColumn(Int32 column)
		{
			// Exclusive end row for the column: for kl = 1 in a 6-row matrix, column 2 ends at row
			// 4 and column 5 ends at 6, capped at RowCount.
			return Math.Min(column + 1 + lowerBandwidth, RowCount);
		}

		private Int32 GetRowCountForColumn(Int32 column)
		{
			// Number of stored elements in the column; this can drop to zero or below when a wide
			// matrix has columns past the lower edge of the band, which callers check for.
			return GetLastRowForColumn(column) - GetFirstRowForColumn(column);
		}

		#region Factory methods with band parameters

		/// <summary>
		/// Extracts a band matrix from a matrix.
		/// </summary>
		/// <param name="matrix">The matrix to extract the band values from.</param>
		/// <param name="lowerBandwidth">The number of lower off-diagonals to extract.</param>
		/// <param name="upperBandwidth">The number of upper off-diagonals to extract.</param>
		/// <returns>
		/// A <see cref="BandMatrix{T}"/> with the upper
		/// <paramref name="upperBandwidth"/> and lower
		/// <paramref name="lowerBandwidth"/> off-diagonals
		/// of <paramref name="matrix"/>.
		/// </returns>
		/// <remarks>
		/// <para>
		/// The off-diagonal values that are extracted from the original matrix
		/// are written into the <see cref="BandMatrix{T}"/> without 
		/// modification. However, parts of the extracted band may lie outside
		/// the <paramref name="matrix"/>. Such off-diagonal values are simply
		/// ignored.
		/// </para>
		/// <para>
		/// The <see cref="BandMatrix{T}"/> may share the underlying storage with
		/// the input <paramref name="matrix"/>. This will be the case when the
		/// <paramref name="matrix"/> is a dense matrix with column-major
		/// storage. Otherwise the values are copied and the resulting band matrix
		/// gets its own independent storage. Use the overload that takes an <b>intent</b>
		/// parameter to be able to control this process.
		/// </para>
		/// </remarks>
		public static BandMatrix<T> Extract(Matrix<T> matrix, int lowerBandwidth, int upperBandwidth)
		{
			// The default intent shares storage whenever possible, so the result may alias a dense
			// column-major matrix.
			return BandMatrix<T>.Extract(matrix, lowerBandwidth, upperBandwidth, Intent.WritableView);
		}

		/// <summary>
		/// Extracts a band matrix from a matrix and specifies the intended use
		/// of the resulting band matrix.
		/// </summary>
		/// <param name="matrix">The matrix to extract the band values from.</param>
		/// <param name="lowerBandwidth">The number of lower off-diagonals to extract.</param>
		/// <param name="upperBandwidth">The number of upper off-diagonals to extract.</param>
		/// <param name="intent">An <see cref="Intent"/> value conveying the intended use of the resulting
		/// band matrix.</param>
		/// <returns>
		/// A <see cref="BandMatrix{T}"/> with the upper
		/// <paramref name="upperBandwidth"/> and lower
		/// <paramref name="lowerBandwidth"/> off-diagonals
		/// of <paramref name="matrix"/>.
		/// </returns>
		/// <remarks>
		/// <para>
		/// The off-diagonal values that are extracted from the original matrix
		/// are written into the <see cref="BandMatrix{T}"/> without 
		/// modification. However, parts of the extracted band may lie outside
		/// the <paramref name="matrix"/>. Such off-diagonal values are simply
		/// ignored.
		/// </para>
		/// <para>
		/// If the <paramref name="matrix"/> is a dense matrix in column-major
		/// order and the value of the <paramref name="intent"/> parameter is not
		/// <see cref="Intent.WritableCopy"/>, then the resulting band matrix
		/// shares the underlying storage with the
		/// input <paramref name="matrix"/>. This is efficient but changes in the values
		/// of one matrix will also affect the values in the other matrix.
		/// </para>
		/// <para>
		/// In all other cases, the values are copied such that the resulting
		/// matrix gets its own independent storage.
		/// </para>
		/// </remarks>
		public static BandMatrix<T> Extract(Matrix<T> matrix, int lowerBandwidth, int upperBandwidth, Intent intent)
		{
			// Negative widths are rejected here, before any layout arithmetic uses them.
			Require.NotNull(matrix, "matrix");
			Require.ValueNotLessThan(lowerBandwidth, 0, "lowerBandwidth");
			Require.ValueNotLessThan(upperBandwidth, 0, "upperBandwidth");

			DenseMatrix<T> denseMatrix = matrix as DenseMatrix<T>;
			if (denseMatrix != null)
			{
				// matrix is dense, try to share memory (depending on intent)
				if (denseMatrix.ElementOrder == MatrixElementOrder.ColumnMajor &&
					intent != Intent.WritableCopy)
				{
					// Don't use extra memory
					Array2D<T> bandArray = denseMatrix.Storage.From(
						-upperBandwidth, 0,
						// Leading dimension increases by one due to slanting
						// of the storage representation
						denseMatrix.Storage.LeadingDimension + 1);

					// The view is built over the dense array, so band positions that fall outside
					// the dense matrix are never read as matrix elements.
					return new BandMatrix<T>(matrix.RowCount, matrix.ColumnCount,
						lowerBandwidth, upperBandwidth,
						bandArray,
						ArrayAttributes.FromArrayMutability(ArrayMutability.MutableValues)
						|
						denseMatrix.ArrayAttributes);
				}
			}

			// Need to allocate value-copy
			BandMatrix<T> bandMatrix = Matrix.CreateBanded<T>(
				matrix.RowCount, matrix.ColumnCount,
				lowerBandwidth, upperBandwidth);

			// Just copy those diagonals into
			for (int d = 0; d <= bandMatrix.UpperBandwidth; ++d)
			{
				matrix.GetDiagonal(d).CopyTo(bandMatrix.GetDiagonal(d));
			}

			// Starts at 1 because the main diagonal was already copied in the loop above.
			for (int d = 1; d <= bandMatrix.LowerBandwidth; ++d)
			{
				matrix.GetDiagonal(-d).CopyTo(bandMatrix.GetDiagonal(-d));
			}

			// Widths larger than the matrix were clamped by CreateBanded, so each copied diagonal
			// fits its target.
			return bandMatrix;
		}

		/// <summary>
		/// Extracts as many band elements as specified from a triangular
		/// matrix.
		/// </summary>
		/// <param name="matrix">The matrix from which to extract the band.</param>
		/// <param name="storedTriangle">Indicates which band elements to
		/// extract. <see cref="MatrixTriangle.Upper"/> chooses the upper
		/// off-diagonals as well as the main diagonal (depending on the value
		/// of unitDiagonal). <see cref="MatrixTriangle.Lower"/> chooses the
		/// lower off-diagonals.</param>
		/// <param name="bandwidth">The number of off-diagonals to extract.</param>
		/// <param name="unitDiagonal">If this parameter has the value
		/// <see cref="MatrixDiagonal.Unit"/>, the 1's on the diagonal of the
		/// matrix are treated as implied. Otherwise, the values on the
		/// main diagonal are extracted along with the selected off-diagonals.</param>
		/// <returns>A <see cref="BandMatrix{T}"/>.</returns>
		public static BandMatrix<T> Extract(TriangularMatrix<T> matrix, MatrixTriangle storedTriangle, int bandwidth, MatrixDiagonal unitDiagonal)
		{
			// Defaults to sharing storage when the stored triangles match.
			return BandMatrix<T>.Extract(matrix, storedTriangle, bandwidth, unitDiagonal, Intent.WritableView);
		}

		/// <summary>
		/// Extracts as many band elements as specified from a matrix,
		/// honoring the intended use of the extracted <see cref="BandMatrix{T}"/>
		/// </summary>
		/// <param name="matrix">The matrix from which to extract the band.</param>
		/// <param name="storedTriangle">Indicates which band elements to
		/// extract. <see cref="MatrixTriangle.Upper"/> chooses the upper
		/// off-diagonals as well as the main diagonal (depending on the value
		/// of unitDiagonal). <see cref="MatrixTriangle.Lower"/> chooses the
		/// lower off-diagonals.</param>
		/// <param name="bandwidth">The number of off-diagonals to extract.</param>
		/// <param name="unitDiagonal">If this parameter has the value
		/// <see cref="MatrixDiagonal.Unit"/>, the 1's on the diagonal of the
		/// matrix are treated as implied. Otherwise, the values on the
		/// main diagonal are extracted along with the selected off-diagonals.</param>
		/// <param name="intent">Indicates the intended use of the returned band matrix.</param>
		/// <returns>A <see cref="BandMatrix{T}"/>.</returns>
		/// <remarks>
		/// <para>
		/// The off-diagonal values that are extracted from the original matrix
		/// are written into the <see cref="BandMatrix{T}"/> without 
		/// modification. However, parts of the extracted band may lie outside
		/// the <paramref name="matrix"/>. Such off-diagonal values are simply
		/// ignored.
		/// </para>
		/// <para>
		/// The values are copied such that the resulting
		/// matrix gets its own independent storage.
		/// </para>
		/// </remarks>
		public static BandMatrix<T> Extract(Matrix<T> matrix, MatrixTriangle storedTriangle, int bandwidth, MatrixDiagonal unitDiagonal, Intent intent)
		{
			Require.NotNull(matrix, "matrix");
			Require.ValueNotLessThan(bandwidth, 0, "bandwidth");

			// Need to allocate value-copy
			BandMatrix<T> bandMatrix;
			// Upper and lower banded factories put the diagonal on different band rows, so the
			// copy offsets below differ too.
			if (storedTriangle == MatrixTriangle.Upper)
			{
				bandMatrix = Matrix.CreateUpperBanded<T>(
					matrix.RowCount, matrix.ColumnCount,
					bandwidth, unitDiagonal);
			}
			else
			{
				bandMatrix = Matrix.CreateLowerBanded<T>(
					matrix.RowCount, matrix.ColumnCount,
					bandwidth, unitDiagonal);
			}

			// With a unit diagonal, source diagonals are read from offset 1, so the implied main
			// diagonal is not copied.
			int d0 = (unitDiagonal == MatrixDiagonal.Unit) ? 1 : 0;

			if (storedTriangle == MatrixTriangle.Lower)
			{
				// Lower case: source diagonal -d goes to target diagonal -d.
				for (int d = d0; d <= bandwidth; ++d)
				{
					matrix.GetDiagonal(-d).CopyTo(bandMatrix.GetDiagonal(-d));
				}
			}
			else
			{
				// Upper case: source diagonal d goes to target diagonal d.
				for (int d = d0; d <= bandwidth; ++d)
				{
					matrix.GetDiagonal(d).CopyTo(bandMatrix.GetDiagonal(d));
				}
			}

			return bandMatrix;
		}

		/// <summary>
		/// Extracts a symmetric band matrix from the matrix values in a matrix.
		/// </summary>
		/// <param name="matrix">The matrix to extract the band values from.</param>
		/// <param name="bandwidth">The number of off-diagonals to extract.</param>
		/// <param name="storedTriangle">Indicates whether the upper or the lower off-diagonals
		/// should be extracted.</param>
		/// <returns>A <see cref="BandMatrix{T}"/> that contains <paramref name="bandwidth"/>
		/// diagonals of the values in <paramref name="matrix"/>.</returns>
		/// <remarks>
		/// <para>This method creates a new <see cref="BandMatrix{T}"/>
		/// and copies the relevant matrix diagonals of
		/// <paramref name="matrix"/> into the new band matrix. The matrix
		/// <paramref name="matrix"/> must be square.</para>
		/// </remarks>
		public static BandMatrix<T> ExtractSymmetric(Matrix<T> matrix, Int32 bandwidth,
			MatrixTriangle storedTriangle)
		{
			// The default intent lets a triangular source be shared.
			return BandMatrix<T>.ExtractSymmetric(matrix, bandwidth, storedTriangle, Intent.WritableView);
		}

		/// <summary>
		/// Extracts a symmetric band matrix from the matrix values in a matrix,
		/// honoring the intention of the returned <see cref="BandMatrix{T}"/>
		/// and the band width.
		/// </summary>
		/// <param name="matrix">The matrix to extract the band values from.</param>
		/// <param name="bandwidth">The number of diagonals to extract.</param>
		/// <param name="storedTriangle">Indicates whether the upper or the lower off-diagonals
		/// should be extracted.</param>
		/// <param name="intent">Indicates the intended use of the band matrix.</param>
		/// <returns>A <see cref="BandMatrix{T}"/> that contains <paramref name="bandwidth"/>
		/// diagonals of the values in <paramref name="matrix"/>.</returns>
		/// <remarks>
		/// <para>This method creates a new <see cref="BandMatrix{T}"/>
		/// and copies the relevant matrix diagonals of
		/// <paramref name="matrix"/> into the new band matrix. The matrix
		/// <paramref name="matrix"/> must be square.</para>
		/// <para>
		/// The values are copied such that the resulting
		/// matrix gets its own independent storage.
		/// </para>
		/// </remarks>
		public static BandMatrix<T> ExtractSymmetric(Matrix<T> matrix, Int32 bandwidth,
			MatrixTriangle storedTriangle, Intent intent)
		{
			Require.NotNull(matrix, "matrix");
			Require.ValueNotLessThan(bandwidth, 0, "bandwidth");

			// Need to allocate value-copy
			BandMatrix<T> bandMatrix = Matrix.CreateSymmetricBanded<T>(matrix.RowCount, bandwidth);

			// Taking lower diagonals -d fills the symmetric storage by mirroring, since in a
			// symmetric matrix diagonal -d equals diagonal d.
			if (storedTriangle == MatrixTriangle.Lower)
			{
				for (int d = 0; d <= bandwidth; ++d)
				{
					Vector<T> diag = bandMatrix.GetDiagonal(d);
					// The slice is cut to the target diagonal's length so a source diagonal never
					// overruns it.
					matrix.GetDiagonal(-d).GetSlice(0, diag.Length - 1).CopyTo(diag);
				}
			}
			else
			{
				for (int d = 0; d <= bandwidth; ++d)
				{
					Vector<T> diag = bandMatrix.GetDiagonal(d);
					matrix.GetDiagonal(d).GetSlice(0, diag.Length - 1).CopyTo(diag);
				}
			}

			return bandMatrix;
		}

		#endregion
		#region Public non-interface properties

		/// <summary>
		/// Gets the number of upper off-diagonals of the band matrix.
		/// </summary>
		public Int32 UpperBandwidth
		{
			get { return upperBandwidth; }
		}
		
		/// <summary>
		/// Gets the number of lower off-diagonals of the band matrix.
		/// </summary>
		public Int32 LowerBandwidth
		{
			get { return lowerBandwidth; }
		}

		/// <summary>
		/// Gets the bandwidth (number of diagonals including main diagonal) of the band matrix.
		/// </summary>
		public Int32 TotalBandwidth
		{
			// Counts the main diagonal: kl = 1 and ku = 2 give 4, which is also the number of
			// storage rows in general layout.
			get { return LowerBandwidth + 1 + UpperBandwidth; }
		}

		private Int32 Bandwidth
		{
			// The solvers take this single width, which is correct only when one side is zero or
			// both are equal.
			get { return Math.Max(lowerBandwidth, upperBandwidth); }
		}
		#endregion

		#region Matrix properties

		/// <summary>
		/// Gets a value indicating whether this is a symmetrical matrix.
		/// </summary>
		/// <value>
		/// This member overrides <see cref="Matrix{T}.IsSymmetrical"/>.
		/// </value>
		public override Boolean IsSymmetrical
		{
			get
			{
				// A symmetric structure is symmetric by construction, with no element check
				// needed.
				if (this.Structure == MatrixStructure.Symmetric)
					return true;

				// Unequal widths cannot be symmetric, since some nonzero slot would have no mirror
				// inside the band.
				if (LowerBandwidth != UpperBandwidth)
					return false;

				if (RowCount != ColumnCount)
					return false;

				// Each element (i + d, i) below the diagonal is compared with its mirror (i, i + d).
				Int32 diagonalIndexBase = storage.ArrayValues.Offset + storage.UpperBandwidth * storage.ArrayValues.LeadingDimension;
				Int32 leftRightDistance = storage.ArrayValues.Offset + storage.UpperBandwidth + LowerBandwidth;
				T[] values = storage.ArrayValues.Values;

				for (Int32 d = 1; d <= LowerBandwidth; ++d)
				{
					for (Int32 element = RowCount - d, i = 0; i < element; ++i)
					{
						if (!Operations<T>.EqualTo(GetValue(i + d, i), GetValue(i, i + d)))
							return false;
					}
				}
				return true;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this matrix is sparse.
		/// </summary>
		/// <value>
		/// This member overrides <see cref="Matrix{T}.IsSparse"/>.
		/// </value>
		public override Boolean IsSparse
		{
			// Every band matrix reports as sparse, whatever its band width.
			get { return true; }
		}

		/// <summary>
		/// Gets a value indicating whether this matrix is upper triangular.
		/// </summary>
		/// <value>
		/// This member overrides <see cref="Matrix{T}.IsUpperTriangular"/>.
		/// </value>
		public override Boolean IsUpperTriangular
		{
			get
			{
				// Check for upper triangular
				if (LowerBandwidth == 0)
					return true; // while it's not 'recognized', the structure is capable of storing only upper triangular

				// Otherwise the stored entries below the diagonal are checked for values that are
				// not zero.
				for (Int32 column = 0; column < ColumnCount; ++column)
				{
					Int32 firstRow = (Int32)Math.Min(column + LowerBandwidth + 1, RowCount);
					for (Int32 row = column + 1; row < firstRow; ++row)
					{
						if (!Operations<T>.IsZero(GetValue(row, column)))
							return false;
					}
				}

				return true;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this matrix is lower triangular.
		/// </summary>
		/// <value>
		/// This member overrides <see cref="Matrix{T}.IsLowerTriangular"/>.
		/// </value>
		public override Boolean IsLowerTriangular
		{
			get
			{
				// Check for lower triangular
				if (storage.UpperBandwidth == 0)
					return true; // while it's not 'recognized', the structure is capable of storing only lower triangular

				// Otherwise the stored entries above the diagonal are checked.
				for (Int32 row = 0; row < RowCount; ++row)
				{
					Int32 firstColumn = (Int32)Math.Min(row + storage.UpperBandwidth + 1, ColumnCount);
					for (Int32 column = row + 1; column < firstColumn; ++column)
					{
						if (!Operations<T>.IsZero(GetValue(row, column)))
							return false;
					}
				}

				return true;
			}
		}
		#endregion

		/// <summary>
		/// Creates a new (copy) of the current <see cref="BandMatrix{T}"/> as a
		/// general band matrix (symmetric structure is converted to general).
		/// </summary>
		/// <returns>A general band matrix copy of the current band matrix.</returns>
		/// <remarks>
		/// LAPACK only needs a symmetric band matrix for the Cholesky decomposition,
		/// however it requires additional storage of 2 * kl superdiagonals to hold
		/// temporary values. This method copies all entries from a symmetric band
		/// matrix to a general band matrix with either the added superdiagonals or
		/// without, depending on the paramter which defaults to <c>false</c>.
		/// </remarks>
		public BandMatrix<T> ToGeneralBandMatrix()
		{
			// No LU room by default; the result is an independent copy.
			return this.ToGeneralBandMatrix(false);
		}

		/// <summary>
		/// Creates a new (copy) of the current <see cref="BandMatrix{T}"/> as a
		/// general band matrix (symmetric structure is converted to general).
		/// </summary>
		/// <param name="allocateForLUDecomposition">Indicates whether to allocate
		/// extra storage required for the LU decomposition.</param>
		/// <returns>A general band matrix copy of the current band matrix.</returns>
		/// <remarks>
		/// LAPACK only needs a symmetric band matrix for the Cholesky decomposition,
		/// however it requires additional storage of 2 * kl superdiagonals to hold
		/// temporary values. This method copies all entries from a symmetric band
		/// matrix to a general band matrix with either the added superdiagonals or
		/// without, depending on the paramter which defaults to <c>false</c>.
		/// </remarks>
		public BandMatrix<T> ToGeneralBandMatrix(Boolean allocateForLUDecomposition)
		{
			// The result uses the reported upper width, which for symmetric storage is the full
			// bandwidth, so there is room for the mirrored lower half.
			Int32 ku = UpperBandwidth;
			BandMatrix<T> result = Matrix.CreateBanded<T>(
				RowCount, ColumnCount, LowerBandwidth, ku, allocateForLUDecomposition);

			Array2D<T> sourceValues = storage.ArrayValues;
			Array2D<T> targetValues = result.storage.ArrayValues;
			ILinearAlgebraOperations<T> blas = CoreImplementations<T>.RawLinearAlgebra;
			// Walks the storage rows, one per diagonal, copying each into the same band row of the
			// target.
			for (Int32 row = 0; row < this.TotalBandwidth; ++row)
			{
				// A positive value means this storage row is an upper diagonal whose first slots
				// (the top-left corner) lie outside the matrix, so the copy starts at that column.
				Int32 column = storage.UpperBandwidth - row;
				if (column > 0)
				{
					// For the first (kl + ku) elements, transfer data
					// by columns of the band storage. This happens only
					// for the first few (normally kl + ku) values.
					Int32 elementCount = Math.Min(
						RowCount, // For a square matrix, while we are above the diagonal, we copy all rows
						// After we reach the diagonal, we can't copy more elements than there are columns in the
						// target matrix.
						ColumnCount - column
						);
					// For ku = 2 in a 5x5 matrix, row 0 holds diagonal 2, which starts at column 2
					// and has 3 elements.
					blas.Copy(elementCount,
						sourceValues.RowFrom(row, column),
						targetValues.RowFrom(row, column));
				}
				else
				{
					// For the main area, the elements are stored "along
					// the diagonal", so we have to copy diagonal by diagonal,
					// which is what the LAPACK GBTRF routine does as well.
					Int32 elementCount = Math.Min(RowCount + column, ColumnCount);
					blas.Copy(elementCount, sourceValues.Row(row), targetValues.Row(row));
				}
			}

			// Symmetric storage has no lower rows; each one is filled by copying upper diagonal d
			// into target row ku + d.
			if (this.Structure == MatrixStructure.Symmetric)
			{
				for (Int32 row = 1; row <= LowerBandwidth; ++row)
				{
					// Upper diagonal d starts at column d, and lower diagonal d of the target
					// starts at column 0; both have ColumnCount - d elements.
					blas.Copy(ColumnCount - row,
						sourceValues.RowFrom(LowerBandwidth - row, row),
						targetValues.Row(ku + row));
				}
			}

			return result;
		}

		/// <summary>
		/// Builds a row view that covers the requested column range: stored band values form the
		/// middle, and columns outside the band become constant zero blocks before and after.
		/// </summary>
		private Vector<T> GetRowOfMainArea(Int32 count, Int32 row, Int32 columnRowStart, Int32 columnRowEnd, Intent intent)
		{
			// The columns of this row that lie inside the band run from row - kl to row + ku,
			// clipped to the matrix.
			Int32 firstOuterValueIndex = Math.Max(0, row - LowerBandwidth);
			Int32 lastOuterValueIndex = Math.Min(ColumnCount - 1, row + storage.UpperBandwidth);

			// A range that misses the band entirely is all zeros, so no storage is touched.
			if (columnRowEnd < firstOuterValueIndex || columnRowStart > lastOuterValueIndex)
			{
				// All outside usable range for this row; return 0-vector
				return ConstantVector<T>.CreateVector(count, Intent.ReadOnlyCopy);
			}

			// A positive prefix counts requested columns left of the band; a positive postfix
			// counts those to its right.
			Int32 prefix = firstOuterValueIndex - columnRowStart;
			Int32 postfix = columnRowEnd - lastOuterValueIndex;

			ArraySlice<T> values;

			if (prefix > 0)
			{
				// One or more leading zero entries
				Vector<T> zeroes = ConstantVector<T>.CreateVector(prefix, Intent.ReadOnlyCopy);

				values = storage.GetRowSlice(row, firstOuterValueIndex);

				if (postfix > 0)
				{
					Vector<T> postfixZeroes = ConstantVector<T>.CreateVector(postfix, Intent.ReadOnlyCopy);

					return (new BlockVector<T>(
								new Vector<T>[]{
									zeroes,
									Vector.Create(count - prefix - postfix, values, ArrayMutability.MutableStructure),
									postfixZeroes
								}
							)
						);
				}
				else
				{
					return (new BlockVector<T>(
								new Vector<T>[]{
									zeroes,
									Vector.Create(count - prefix, values, ArrayMutability.MutableStructure)
								}
							)
						);
				}
			}
			else
			{
				// Start with an actual data element

				values = storage.GetRowSlice(row, columnRowStart);

				if (postfix > 0)
				{
					Vector<T> postfixZeroes = ConstantVector<T>.CreateVector(postfix, Intent.ReadOnlyCopy);

					return (new BlockVector<T>(
								new Vector<T>[]{
									Vector.Create(count - postfix, values, ArrayMutability.MutableStructure),
									postfixZeroes
								}
							)
						);
				}
				else
				{
					return Vector.Create(count, values, ArrayMutability.MutableStructure);
				}
			}
		}

		/// <summary>
		/// Column version of the helper above: rows outside the band become zero blocks and the
		/// band part shares storage.
		/// </summary>
		private Vector<T> GetColumnOfMainArea(Int32 count, Int32 column, Int32 rowColumnStart, Int32 rowColumnEnd, Intent intent)
		{
			Int32 firstOuterValueIndex = GetFirstRowForColumn(column);
			// The helper returns an exclusive end, so one is subtracted to get the last stored
			// row.
			Int32 lastOuterValueIndex = GetLastRowForColumn(column) - 1; // End index is excluding so -1 to have an index inside

			if (rowColumnEnd < firstOuterValueIndex || rowColumnStart > lastOuterValueIndex)
			{
				// All outside usable range for this row; return 0-vector
				return ConstantVector<T>.CreateVector(count, Intent.ReadOnlyCopy);
			}

			Int32 prefix = firstOuterValueIndex - rowColumnStart;
			Int32 postfix = rowColumnEnd - lastOuterValueIndex;

			ArraySlice<T> values;

			if (prefix > 0)
			{
				// One or more leading zero entries
				Vector<T> zeroes = ConstantVector<T>.CreateVector(prefix, Intent.ReadOnlyCopy);

				values = storage.GetColumnSlice(firstOuterValueIndex, column);

				if (postfix > 0)
				{
					Vector<T> postfixZeroes = ConstantVector<T>.CreateVector(postfix, Intent.ReadOnlyCopy);

					return (new BlockVector<T>(
								new Vector<T>[]{
									zeroes,
									Vector.Create(count - prefix - postfix, values, ArrayMutability.MutableStructure),
									postfixZeroes
								}
							)
						);
				}
				else
				{
					return (new BlockVector<T>(
								new Vector<T>[]{
									zeroes,
									Vector.Create(count - prefix, values, ArrayMutability.MutableStructure)
								}
							)
						);
				}
			}
			else
			{
				// Start with an actual data element

				values = storage.GetColumnSlice(rowColumnStart, column);

				if (postfix > 0)
				{
					Vector<T> postfixZeroes = ConstantVector<T>.CreateVector(postfix, Intent.ReadOnlyCopy);

					return (new BlockVector<T>(
								new Vector<T>[]{
									Vector.Create(count - postfix, values, ArrayMutability.MutableStructure),
									postfixZeroes
								}
							)
						);
				}
				else
				{
					return Vector.Create(count, values, ArrayMutability.MutableStructure);
				}
			}
		}

		/// <summary>
		/// Returns a row vector of the specified length and at the specified row index
		/// with data starting at the specified column of the current matrix instance.
		/// </summary>
		/// <param name="row">The index of the row to return.</param>
		/// <param name="columnSlice">The columns of the matrix of the elements in the returned vector.
		/// A slice with a positive length implies an forward traversing order and a negative
		/// length a reverse traversing row vector.</param>
		/// <param name="intent">Indicates the intended use
		/// of the returned <see cref="ArraySlice{T}">vector</see>.</param>
		/// <returns>A row Vector.</returns>
		/// <remarks>
		/// <para>The length of the returned vector will be the length parameter provided without
		/// checking for reaching a valid row index. Stated other way: if the length is 5 and
		/// the starting element index is in the last column, then the remaining 4 elements will
		/// not be taken from the first column onwards, but assumed to be 0 elements.
		/// It is also possible for the return vector to have a length of 0 if the starting element
		/// index is already out of bounds.</para>
		/// <para>The row vector may or may not share storage with the row and column
		/// length of the current matrix.</para>
		/// </remarks>
		protected override Vector<T> GetRowCore(Int32 row, Slice columnSlice, Intent intent)
		{
			// A descending slice is handed to the base class, which builds the vector element by
			// element.
			if (columnSlice.IsDescending)
				return base.GetRowCore(row, columnSlice, intent); // descending is pretty complicated to map back to storage so we just let the DataItem do the work

			Int32 rightmostColumnCount = columnSlice.End;

			// The requested columns all lie right of the band, so the row is all zeros.
			if (columnSlice.Start > row + storage.UpperBandwidth)
			{
				return ConstantVector<T>.CreateVector(columnSlice.Length, intent);
			}
			else
			{
				// The requested columns all lie left of the band.
				if (rightmostColumnCount < (row - LowerBandwidth))
				{
					return ConstantVector<T>.CreateVector(columnSlice.Length, intent);
				}
				else
				{
					// Symmetric storage has no lower half to view, an implied diagonal cannot be
					// written through, and stride-1 slices are the only ones the band helpers
					// support; these cases use the base element-wise path.
					if (IsSymmetrical || IsUnitDiagonal || columnSlice.Stride != 1)
					{
						// try the base class implementation as a fallback -> for symmetric structures, this avoids errors in later access calls
						// and can in-fact take an equally fast path via the GetValueXXX() methods versus the code below;
						// for IsUnitDiagonal, we cannot return a vector that makes changes in the matrix, so this should also be avoided.
						return base.GetRowCore(row, columnSlice, intent);
					}

					// In row-major order the band rows and columns swap roles, so the column
					// helper is used for a row.
					if (this.ElementOrder == MatrixElementOrder.RowMajor)
					{
						return GetColumnOfMainArea(columnSlice.Length, row, columnSlice.Start, rightmostColumnCount, intent);
					}
					else
					{
						return GetRowOfMainArea(columnSlice.Length, row, columnSlice.Start, rightmostColumnCount, intent);
					}
				}
			}
		}

		/// <summary>
		/// Returns a column vector of the specified length and at the specified column index
		/// with data starting at the specified row of the current matrix instance.
		/// </summary>
		/// <param name="column">The index of the column to return.</param>
		/// <param name="rowSlice">The rows of the matrix of the elements in the returned vector.
		/// A slice with a positive length implies an forward traversing order and a negative
		/// length a reverse traversing column vector.</param>
		/// <param name="intent">Indicates the intended use
		/// of the returned <see cref="ArraySlice{T}">vector</see>.</param>
		/// <returns>A column Vector.</returns>
		/// <remarks>
		/// <para>The length of the returned vector will be the length parameter provided without
		/// checking for reaching a valid column index. Stated other way: if the length is 5 and
		/// the starting element index is in the last row, then the remaining 4 elements will
		/// not be taken from the first row onwards, but assumed to be 0 elements.
		/// It is also possible for the return vector to have a length of 0 if the starting element
		/// index is already out of bounds.</para>
		/// <para>The column vector may or may not share storage with the row and column
		/// length of the current matrix.</para>
		/// </remarks>
		protected override Vector<T> GetColumnCore(Int32 column, Slice rowSlice, Intent intent)
		{
			// Descending slices are handed to the base class, as for rows.
			if (rowSlice.IsDescending)
				return base.GetColumnCore(column, rowSlice, intent); // descending is pretty complicated to map back to storage directly, so we just let the DataItem do the work

			// The requested rows all lie below the band.
			if (rowSlice.Start > column + LowerBandwidth)
			{
				return ConstantVector<T>.CreateVector(rowSlice.Length, intent);
			}
			else
			{
				Int32 bottommostRowCount = rowSlice.End;

				// The requested rows all lie above the band.
				if (bottommostRowCount < (column - storage.UpperBandwidth))
				{
					return ConstantVector<T>.CreateVector(rowSlice.Length, intent);
				}
				else
				{
					// Same fallbacks as for rows: symmetric, unit diagonal and strided slices take
					// the generic path.
					if (IsSymmetrical || IsUnitDiagonal || rowSlice.Stride != 1)
					{
						// For symmetric structures, this avoids errors in later access calls and can in-fact
						// take an equally fast path via the GetValue() methods; for IsUnitDiagonal, we cannot return
						// a vector that makes changes in the matrix, so this should also be avoided.
						return base.GetColumnCore(column, rowSlice, intent);
					}

					if (this.ElementOrder == MatrixElementOrder.RowMajor)
					{
						return GetRowOfMainArea(rowSlice.Length, column, rowSlice.Start, bottommostRowCount, intent);
					}
					else
					{
						return GetColumnOfMainArea(rowSlice.Length, column, rowSlice.Start, bottommostRowCount, intent);
					}
				}
			}
		}

		/// <summary>
		/// Returns the value of the matrix element given its index as stored in the matrix.
		/// </summary>
		/// <param name="row">The row index of the element to get.</param>
		/// <param name="column">The column index of the element to get.</param>
		/// <returns>The value of the element stored in the matrix
		/// at (row, column).</returns>
		/// <remarks>
		/// The actual value returned by this method depends on the matrix structure.
		/// For example, for a unit diagonal matrix that is implied, this method
		/// returns 1 for elements on the diagonal and the actual value stored in the
		/// matrix for off-diagonal elements.
		/// For matrices with symmetrical structure, element at (i, j) has the same value
		/// as element at (j, i).
		/// For other values of the structure parameter, this method returns a
		/// <see cref="Extreme.Mathematics.Operations{T}.Zero">zero</see> value
		/// for elements that are not stored within the matrix.
		/// </remarks>
		public override T GetValue(Int32 row, Int32 column)
		{
			// Handle symmetric case
			if (this.Structure == MatrixStructure.Symmetric)
			{
				// Symmetric storage keeps only the upper triangle, so (i, j) with i > j is read as
				// (j, i).
				if (row > column)
				{
					Int32 t = row;
					row = column;
					column = t;
				}
			}

			// Transform row index to band data index given a column index
			row = row - (column - storage.UpperBandwidth);

			// Band rows outside 0 to TotalBandwidth - 1 fall outside the band and read as zero,
			// never from the array.
			if (row < 0 || row >= this.TotalBandwidth)
			{
				// Elements outside of band defintion are always treated as 0.
				return Operations<T>.Zero;
			}

			// With an implied unit diagonal, band row ku is the main diagonal; the stored value
			// there is ignored and one is returned.
			if (this.ArrayAttributes.IsUnitDiagonal)
			{
				if (row == storage.UpperBandwidth)
				{
					return Operations<T>.One;
				}
			}

			return this.storage.ArrayValues[row, column];
		}

		/// <summary>
		/// Sets the value of the matrix element given its index in the matrix.
		/// </summary>
		/// <param name="value">The value to set the element to.</param>
		/// <param name="row">The row index of the element.</param>
		/// <param name="column">The column index of the element.</param>
		/// <remarks>
		/// The behaviour of this method depends on the value of the
		/// <see cref="Matrix{T}.Structure">matrix structure.</see>.
		/// For example, assigning to a diagonal element of a matrix with an
		/// implied unit diagonal will cause an exception to be thrown, not even
		/// checking whether the value to be assigned has the value of
		/// (<see cref="Operations{T}.One"/>). Assigning to an element outside
		/// the band also throws. If the matrix has a symmetric structure,
		/// setting element (i, j) will also set element (j, i) to the same value.
		/// </remarks>
		public override void SetValue(T value, Int32 row, Int32 column)
		{
			// Symmetric case
			if (this.Structure == MatrixStructure.Symmetric)
			{
				// Mirrors to the upper triangle so that setting (i, j) also changes (j, i), which
				// shares the same slot.
				if (row > column)
				{
					Int32 t = row;
					row = column;
					column = t;
				}
			}

			// Same slanted index as GetValue: band row = row - column + ku.
			row = row - (column - storage.UpperBandwidth);

			// Writing outside the band throws, even when the value is zero.
			if (row < 0 || row >= this.TotalBandwidth)
				throw new ComponentReadOnlyException();

			// Implied diagonal ones cannot be overwritten.
			if (this.ArrayAttributes.IsUnitDiagonal)
			{
				if (row == storage.UpperBandwidth)
					throw new ComponentReadOnlyException();
			}

			this.storage.ArrayValues.Values[this.storage.ArrayValues.GetIndex(row, column)] = value;
		}

		/// <summary>
		/// Makes a private copy of the underlying storage of the matrix.
		/// </summary>
		/// <remarks>
		/// After this call, the matrix no longer shares its values with
		/// any other object.
		/// </remarks>
		public override void CloneData()
		{
			// Breaks sharing with any matrix this one was extracted from or wraps.
			storage = storage.Clone();
		}

		/// <summary>
		///	Provides the actual implementation of <see cref="LinearOperator{T}.Multiply(TransposeOperation, Vector{T}, Vector{T})"/>
		///	by the current <see cref="BandMatrix{T}"/>.
		/// </summary>
		/// <param name="transpose">The transpose operation.</param>
		/// <param name="right">The vector to multiply the matrix by.</param>
		/// <param name="result">An optional object to hold the result of the multiplication.</param>
		/// <returns>The <see cref="result">result vector</see>.</returns>
		protected override Vector<T> MultiplyAsLeftCore(TransposeOperation transpose, Vector<T> right, Vector<T> result)
		{
			// Dimension checks run first, so a mismatch throws before result is written.
			VectorImplementationHelper.TestMultiplyAsLeftCore(this, right, transpose, result);

			// Only the transpose and conjugate flags stay, matching what the band routines accept.
			transpose = transpose & Operations<T>.TransposeOperationMask; // Remove irrelevant flags

			// Use specialized band routines which take advantage of the band storage scheme
			if (Structure == MatrixStructure.UpperTriangular ||
				Structure == MatrixStructure.LowerTriangular)
			{
				// The triangular band routine multiplies in place in the vector and needs a square
				// matrix; rectangular triangular matrices fall through to the general band
				// product.
				if (RowCount == ColumnCount)
				{
					// right is copied into result, and the product overwrites it in place, so the
					// caller's right is unchanged.
					result = right.CopyToOrClone(result, CloningMethod.AllElementsWritable);
					DenseVector<T> rightVector = result.AsDenseVector();

					LinearAlgebraOperations.BandTriangularMultiplyInPlace(
							this.ArrayAttributes.StoredTriangle,
							(TransposeOperation)((Int32)transpose ^ (Int32)this.ArrayAttributes.TransposeOperation),
							this.MatrixDiagonal,
							RowCount, TotalBandwidth - 1,
							storage.ArrayValues,
							rightVector.Storage);

					return rightVector.CopyTo(result);
				}
			}

			Int32 resultLength = VectorOperations.IsTransposeOrAdjointRequested(transpose)
									? ColumnCount
									: RowCount;

			DenseVector<T> denseRight = right.AsDenseVector();
			// A result that is not dense, or null, is replaced by a new dense vector and copied
			// back at the end.
			DenseVector<T> denseResult = result as DenseVector<T> ?? Vector.Create<T>(resultLength); // need to allocate a product vector

			// The band routines read right while writing result; if the two share storage, right
			// is copied first.
			if (ReferenceEquals(denseRight, denseResult))
				denseRight = denseRight.ToDenseVector();

			if (Structure == MatrixStructure.General ||
				Structure == MatrixStructure.UpperTriangular ||
				Structure == MatrixStructure.LowerTriangular)
			{
				// The band array is passed twice because the routine takes the matrix values and
				// the band storage as separate arguments; beta zero discards the old contents of
				// result.
				LinearAlgebraOperations.BandMultiplyAndAddInPlace(
						transpose, RowCount, ColumnCount,
						LowerBandwidth,
						this.storage.ArrayValues,
						Operations<T>.One,
						this.storage.ArrayValues,
						denseRight.Storage,
						Operations<T>.Zero,
						denseResult.Storage);
			}
			else if (Structure == MatrixStructure.Symmetric)
			{
				// Symmetric storage uses the symmetric band routine, which reads the stored
				// triangle only.
				LinearAlgebraOperations.BandSymmetricMultiplyAndAddInPlace(
						this.ArrayAttributes.StoredTriangle, RowCount,
						LowerBandwidth,
						Operations<T>.One,
						this.storage.ArrayValues,
						denseRight.Storage,
						Operations<T>.Zero,
						denseResult.Storage);
			}

			return denseResult.CopyTo(result);
		}

		/// <summary>
		/// Provides the implementation of <see cref="LinearOperator{T}.MultiplyAndAdd">MultiplyAndAdd method</see>
		/// as a <b>left factor</b>, i.e.
		/// result = <b>leftFactor</b> <b>left</b> + <b>productFactor</b> <b>transpose</b>(<b>current matrix</b>) <b>rightFactor</b>.
		/// </summary>
		/// <returns>The result of the operation.</returns>
		/// <param name="leftFactor">The factor to multiply the left  factor by.</param>
		/// <param name="left">The resulting vector if <paramref name="leftFactor"/> is not 0.</param>
		/// <param name="productFactor">The factor to multiply the product by.</param>
		/// <param name="transpose">Indicates the matrix transpose operation performed as part of the product.</param>
		/// <param name="rightFactor">The vector to use in the product.</param>
		/// <param name="result">An optional vector to hold the resulting value. If this parameter
		/// is <c>null</c>, the method allocates a new vector to hold the result.
		/// May have to be a different instance than <paramref name="left"/>.</param>
		protected override Vector<T> MultiplyAndAddAsLeftFactorCore(T leftFactor,
													 Vector<T> left,
													 T productFactor,
													 TransposeOperation transpose,
													 Vector<T> rightFactor,
													 Vector<T> result)
		{
			VectorImplementationHelper.TestMultiplyAsLeftCore(this, rightFactor, transpose, result);

			// A zero product factor skips the matrix entirely: the result is just leftFactor *
			// left, or zeros.
			if (Operations<T>.IsZero(productFactor))
			{
				if (!Operations<T>.IsZero(leftFactor))
				{
					return Vector.MultiplyInto(leftFactor, left, result);
				}
				else
				{
					// When both factors are zero a zero vector of the left length is returned, or
					// result is cleared.
					if (result == null)
						return Vector.CreateConstant(left.Length, Operations<T>.Zero); // need to allocate zero vector
					else
						return result.SetToZero();
				}
			}

			DenseVector<T> denseRight = rightFactor.AsDenseVector();
			DenseVector<T> denseResult = result as DenseVector<T>;
			// With no dense result, a dense copy of left becomes the accumulator.
			if (denseResult == null)
			{
				denseResult = left.ToDenseVector();
			}
			else
			{
				left.CopyTo(denseResult);
			}

			// Use specialized band routines which take advantage of the band storage scheme
			if (Structure == MatrixStructure.General ||
				(Structure == MatrixStructure.UpperTriangular ||
				Structure == MatrixStructure.LowerTriangular) && RowCount != ColumnCount)
			{
				LinearAlgebraOperations.BandMultiplyAndAddInPlace(
					transpose, RowCount, ColumnCount,
					LowerBandwidth,
					this.storage.ArrayValues,
					productFactor,
					this.storage.ArrayValues,
					denseRight.Storage,
					leftFactor,
					denseResult.Storage);
			}
			else if (Structure == MatrixStructure.UpperTriangular ||
					 Structure == MatrixStructure.LowerTriangular)
			{
				// With leftFactor zero, the product can be formed in place in the result, so right
				// is copied there first.
				if (Operations<T>.IsZero(leftFactor))
				{
					rightFactor.CopyTo(denseResult);
					denseRight = denseResult;
				}
				else
				{
					// Otherwise result is scaled by leftFactor first, and the product is added
					// afterwards.
					denseResult.MultiplyInPlace(leftFactor);
				}

				// The in-place triangular multiply overwrites its vector, so right's own storage
				// is copied first to keep it intact.
				if (ReferenceEquals(denseRight, rightFactor))
					denseRight = rightFactor.ToDenseVector();

				LinearAlgebraOperations.BandTriangularMultiplyInPlace(
						this.ArrayAttributes.StoredTriangle, transpose, MatrixDiagonal, RowCount, TotalBandwidth - 1,
						storage.ArrayValues, denseRight.Storage);

				if (!Operations<T>.IsZero(leftFactor))
				{
					// The triangular product sits in denseRight and is added into result scaled by
					// productFactor.
					denseResult.AddScaledInPlace(productFactor, denseRight);
				}
			}
			else if (this.Structure == MatrixStructure.Symmetric)
			{
				// Copied for the same reason, so the caller's vector is not overwritten.
				if (ReferenceEquals(denseRight, rightFactor))
					denseRight = rightFactor.ToDenseVector();

				LinearAlgebraOperations.BandSymmetricMultiplyAndAddInPlace(
						this.ArrayAttributes.StoredTriangle, RowCount,
						LowerBandwidth,
						productFactor,
						this.storage.ArrayValues,
						denseRight.Storage,
						leftFactor,
						denseResult.Storage);
			}

			return result == null || ReferenceEquals(result, denseResult) ? denseResult : denseResult.CopyTo(result);
		}

		/// <summary>
		/// Returns an array containing all the element values.
		/// </summary>
		/// <param name="elementOrder">Indicates the order of the elements in the array to return.</param>
		/// <returns>An array of values of type <typeparamref name="T"/>.</returns>
		/// <remarks>
		/// The layout in the array depends on the value of the
		/// <paramref name="elementOrder">elementOrder parameter</paramref>.
		/// If this parameter has the value <see cref="MatrixElementOrder.ColumnMajor"/>,
		/// the first values in the array are the elements in the first column,
		/// followed by the second column, the third and so on, including
		/// 0-filled values for positions outside the matrix band.
		/// If the <paramref name="elementOrder"/> parameter has the value
		/// <see cref="MatrixElementOrder.RowMajor"/>, the first values in the
		/// array are the elements in the first row, followed by the second row,
		/// the third and so on.
		/// In both cases, the values in the array
		/// includes 0-filled values for positions outside the band and, where
		/// there is an implied unit diagonal, the diagonal
		/// entries that are known to always have a value of 1.
		/// </remarks>
		public override T[] ToArray(MatrixElementOrder elementOrder)
		{
			ILinearAlgebraOperations<T> blas = CoreImplementations<T>.RawLinearAlgebra;
			Array2D<T> result = new Array2D<T>(RowCount, ColumnCount);

			// Symmetric storage holds the upper diagonals only; each is written to both diagonal d
			// and diagonal -d of the dense result.
			if (this.Structure == MatrixStructure.Symmetric)
			{
				// Remember, the storage layout depends on the triangle
				blas.Copy(RowCount, storage.ArrayValues.Row(storage.UpperBandwidth), result.Diagonal(0));
				for (Int32 d = 1; d <= storage.UpperBandwidth; ++d)
				{
					blas.Copy(RowCount - d, storage.ArrayValues.RowFrom(storage.UpperBandwidth - d, d), result.Diagonal(d));
					blas.Copy(RowCount - d, storage.ArrayValues.RowFrom(storage.UpperBandwidth - d, d), result.Diagonal(-d));
				}
			}
			else
			{
				Int32 offset;
				Int32 skipEnd;

				if (elementOrder == MatrixElementOrder.ColumnMajor)
				{
					offset = 0;
					skipEnd = 0;

					if (this.ArrayAttributes.IsUnitDiagonal)
					{
						// With an implied unit diagonal in lower storage, the diagonal row (band
						// row 0) is skipped so stored values there never overwrite the ones set
						// below.
						if (storage.UpperBandwidth == 0)
						{
							// Skip the upper diagonals that are all 1
							offset = 1;
						}

						// In upper storage the diagonal is the last band row, so one element at
						// the end of each column is skipped.
						if (LowerBandwidth == 0)
						{
							// Skip the lower diagonals that are all 1
							skipEnd = 1;
						}

						// Update the main diagonal with 1s, irrespective of the storage value
						for (Int32 d = 0; d < Math.Min(RowCount, ColumnCount); ++d)
						{
							// The dense result is column-major here, so stepping RowCount + 1
							// moves one place down the main diagonal.
							result.Values[d * (RowCount + 1)] = Operations<T>.One; // set main diagonal to one
						}
					}

					for (Int32 column = 0; column < ColumnCount; ++column)
					{
						Int32 startRow = GetFirstRowForColumn(column) + offset;
						Int32 length = GetLastRowForColumn(column) - skipEnd - startRow;
						// Columns with nothing to copy are skipped.
						if (length <= 0)
							continue;

						blas.Copy(length, storage.GetColumnSlice(startRow, column), result.ColumnFrom(startRow, column));
					}
				}
				else
				{
					for (Int32 column = 0; column < ColumnCount; ++column)
					{
						Int32 firstBandRow = Math.Max((storage.UpperBandwidth - column), 0);
						// This branch indexes result with its indices swapped to get row-major
						// order: the source column is written as result row "column".
						blas.Copy(TotalBandwidth - firstBandRow - Math.Max((column - (RowCount - 1 - LowerBandwidth)), 0),
							storage.ArrayValues.ColumnFrom(firstBandRow, column),
							result.RowFrom(column, (Int32)Math.Max(0, column - storage.UpperBandwidth)));
					}

					if (this.ArrayAttributes.IsUnitDiagonal)
					{
						// Update the main diagonal with 1s, irrespective of the storage value
						for (Int32 d = 0; d < Math.Min(RowCount, ColumnCount); ++d)
						{
							// In row-major order the diagonal step is ColumnCount + 1.
							result.Values[d * (ColumnCount + 1)] = Operations<T>.One; // set main diagonal to one
						}
					}
				}
			}

			return result.Values;
		}

		/// <summary>
		/// Gets the diagonal vector at the (signed) diagonal index relative to the main diagonal of the matrix.
		/// An index of 0 indicates the main diagonal.
		/// </summary>
		/// <param name="index">The (signed) diagonal vector number with the main diagonal index being 0.</param>
		/// <param name="intent">Indicates the intended use of the returned vector.
		/// The value <see cref="Intent.ReadOnlyCopy"/> returns an independent copy of the values.
		/// Any other value returns a vector that shares storage with the matrix.</param>
		/// <returns>A vector selecting the corresponding matrix elements.</returns>
		/// <exception cref="ArgumentOutOfRangeException">Thrown if <paramref name="index"/> is less than or equal to -RowCount or
		/// greater or equal to ColumnCount.</exception>
		/// <remarks>
		/// <para>
		/// Diagonals that lie outside the band are returned as constant vectors with
		/// a value of zero.
		/// </para>
		/// <para>
		/// If the current matrix instance has unit diagonal and <paramref name="index"/> is 0, then
		/// the vector returned is a constant vector with a constant value of one.
		/// </para>
		/// </remarks>
		public override Vector<T> GetDiagonal(Int32 index, Intent intent)
		{
			// The valid diagonal indices run from -(RowCount - 1) to ColumnCount - 1.
			if (index <= -RowCount)
				throw new ArgumentOutOfRangeException("index");
			if (index >= ColumnCount)
				throw new ArgumentOutOfRangeException("index");

			ArrayAttributes effectiveAttributes = this.ArrayAttributes;
			// An implied unit diagonal has no stored values to view, so a constant one vector is
			// returned; writes to it do not reach the matrix.
			if (effectiveAttributes.IsUnitDiagonal && index == 0)
				return Vector.CreateConstant(Math.Min(RowCount, ColumnCount), Operations<T>.One);

			// Symmetric storage holds only upper diagonals, and diagonal -d equals diagonal d, so
			// the absolute index is used.
			if (Structure == MatrixStructure.Symmetric)
				index = Math.Abs(index);

			Int32 length;
			DenseVector<T> bandDiagonalVector;

			// Diagonal vectors stored in rows

			if (index >= 0)
			{
				//  | 1  2  3  .|  diagonal 0 = slice(4, from 0) = rowStart 0, colStart 0
				//  | .  1  2  .|  diagonal 1 = slice(3, from 1) = rowStart 0, colStart 1
				//  | .  .  1  2|  diagonal 2 = slice(2, from 2) = rowStart 0, colStart 2
				//  | .  .  .  1|  diagonal 3 = slice(1, from 3) = rowStart 0, colStart 3
				length = Math.Min(RowCount, ColumnCount - index);

				// Diagonals past the upper band are zero constants of the correct length.
				if (index > storage.UpperBandwidth)
				{
					// out of the usable range
					return Vector.CreateConstant(length, Operations<T>.Zero);
				}

				// Upper diagonal d is storage row ku - d, starting at column d, since its first d
				// slots lie outside the matrix.
				bandDiagonalVector = Vector.Create<T>(length,
					storage.ArrayValues.RowFrom((Int32)storage.UpperBandwidth - index, index),
					ArrayMutability.MutableStructure);
			}
			else
			{
				//  | 1  .  .  .  .|  diagonal -0 = slice(5, from 0) = rowStart 0, colStart 0
				//  | 2  1  .  .  .|  diagonal -1 = slice(5, from 0) = rowStart 1, colStart 0
				//  | 3  2  1  .  .|  diagonal -2 = slice(5, from 0) = rowStart 2, colStart 0
				//  | .  3  2  1  .|  diagonal -3 = slice(4, from 0) = rowStart 3, colStart 0
				//  | .  .  3  2  1|  diagonal -4 = slice(3, from 0) = rowStart 4, colStart 0
				length = Math.Min(RowCount + index, ColumnCount);

				if (-index > LowerBandwidth)
				{
					// out of the usable range
					return Vector.CreateConstant(length, Operations<T>.Zero);
				}

				// Lower diagonal -d is storage row ku + d, starting at column 0.
				bandDiagonalVector = Vector.Create<T>(length,
					storage.ArrayValues.Row((Int32)storage.UpperBandwidth - index),
					ArrayMutability.MutableStructure);
			}

			// Only ReadOnlyCopy yields an independent copy; every other intent returns a view that
			// writes into the matrix.
			if (intent == Intent.ReadOnlyCopy)
				bandDiagonalVector = (DenseVector<T>)bandDiagonalVector.Clone();

			return bandDiagonalVector;
		}

		/// <summary>
		/// Indicates whether the specified matrix element is writable.
		/// </summary>
		/// <param name="row">The row index in the matrix of the element to test.</param>
		/// <param name="column">The column index of the matrix element to test.</param>
		/// <returns>
		/// <c>true</c> if the specified element in the matrix can be written to.
		/// If a value of <c>false</c> is returned and an attempt is made to write
		/// to the element regardless, a <see cref="ComponentReadOnlyException"/>
		/// is thrown.
		/// </returns>
		/// <remarks>
		/// If the <see cref="ArrayAttributes.IsUnitDiagonal"/> attribute is set, then all diagonal
		/// elements are not writable.
		/// </remarks>
		public override Boolean IsElementWritable(Int32 row, Int32 column)
		{
			// Unlike GetValue and SetValue, indices are checked against the matrix size here.
			if (row < 0 || row >= RowCount)
				throw new ArgumentOutOfRangeException("row");
			if (column < 0 || column >= ColumnCount)
				throw new ArgumentOutOfRangeException("column");

			Int32 diagonal = column - row;
			// Writable exactly where SetValue accepts a write: inside the band and, for a unit
			// diagonal, off the diagonal.
			if (diagonal > storage.UpperBandwidth || -diagonal > LowerBandwidth)
				return false;

			if (this.ArrayAttributes.IsUnitDiagonal)
			{
				if (diagonal == 0)
					return false;
			}

			return true;
		}

		/// <summary>
		/// Copies all elements of the current <see cref="BandMatrix{T}"/> to the
		/// destination matrix. The dimensions of
		/// the destination matrix must be equal to or larger than the dimensions
		/// of the current matrix.
		/// </summary>
		/// <param name="destination">The matrix to copy the values into.</param>
		/// <param name="operation">Indicates the <see cref="TransposeOperation"/> of the matrix
		/// to perform before copying.</param>
		/// <returns>The destination matrix.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="destination"/> is <c>null</c>.</exception>
		/// <exception cref="DimensionMismatchException"><paramref name="destination"/> has dimensions smaller
		/// than this matrix.</exception>
		/// <remarks>
		/// <para>The destination matrix must not be smaller than the current matrix.
		/// If it's <b>larger</b> in one or both dimensions, then
		/// the upper-left corner of the destination matrix is treated as the
		/// upper-left corner of the current matrix and copying proceeds
		/// analogously.
		/// </para>
		/// </remarks>
		public override Matrix<T> CopyTo(Matrix<T> destination, TransposeOperation operation)
		{
			Require.NotNull(destination, "destination");

			// Only the transpose bit is kept; a transposed copy writes diagonal d to diagonal -d.
			operation = operation & TransposeOperation.Transpose;
			bool transposed = operation == TransposeOperation.Transpose;

			if ((transposed ? ColumnCount : RowCount) > destination.RowCount)
			{
				throw new DimensionMismatchException(DimensionType.Row, "destination",
					ExceptionMessages.GetString("dimensionMismatchNotEnoughRows"));
			}

			if ((transposed ? RowCount : ColumnCount) > destination.ColumnCount)
			{
				throw new DimensionMismatchException(DimensionType.Column, "destination",
					ExceptionMessages.GetString("dimensionMismatchNotEnoughColumns"));
			}

			// Copies band diagonals only; destination elements outside the band keep their old
			// values.
			for (Int32 d = -LowerBandwidth; d <= storage.UpperBandwidth; ++d)
			{
				GetDiagonal(d).CopyTo(destination.GetDiagonal(transposed ? -d : d));
			}

			return destination;
		}

		/// <summary>
		/// Multiplies each value of the current matrix in place
		/// by the specified factor.
		/// </summary>
		/// <param name="factor">The factor to multiply the matrix
		/// values by.</param>
		/// <returns>The object on which the method was called
		/// (<b>this</b> object after modification).</returns>
		/// <exception cref="ComponentReadOnlyException">The <b>IsUnitDiagonal</b> attribute
		/// is set. Since the values for a unit diagonal element cannot be changed, we don't
		/// scale off-diagonal elements and throw a <see cref="ComponentReadOnlyException"/>
		/// instead.</exception>
		public override Matrix<T> MultiplyInPlace(T factor)
		{
			// Multiplying by one changes nothing, so even a unit-diagonal matrix returns without
			// throwing.
			if (Operations<T>.IsOne(factor))
				return this;

			// Scaling would have to change the implied ones, so it throws before touching any
			// value.
			if (this.ArrayAttributes.IsUnitDiagonal)
				throw new ComponentReadOnlyException();

			ILinearAlgebraOperations<T> blas = CoreImplementations<T>.RawLinearAlgebra;

			if (this.Structure == MatrixStructure.Symmetric)
			{
				// Symmetric storage: each stored upper diagonal d of length RowCount - d is scaled
				// once.
				for (Int32 d = 0; d <= LowerBandwidth; ++d)
				{
					blas.MultiplyInPlace(RowCount - d, factor, storage.GetRowSlice(UpperBandwidth - d, d));
				}
			}
			else
			{
				// Multiply the elements from the 0th to the nth column with the factor
				for (Int32 column = 0; column < ColumnCount; ++column)
				{
					Int32 firstRow = GetFirstRowForColumn(column);
					Int32 count = GetRowCountForColumn(column);

					// A column with nothing stored means the rest of a wide matrix lies past the
					// band too.
					if (count == 0)
						break;

					blas.MultiplyInPlace(count, factor, storage.GetColumnSlice(firstRow, column));
				}
			}

			return this;
		}

		private LinearOperator<T> GetLUOrCholeskyOperator()
		{
			switch (Structure)
			{
				// Cholesky is tried first; if it fails, a copy with LU room is factored, and that
				// copy may be overwritten.
				case MatrixStructure.Hermitian:
					{
						CholeskyDecomposition<T> choleskyDecomposition =
							GetCholeskyDecomposition(overwriteMatrix: false);
						if (choleskyDecomposition.TryDecompose())
							return choleskyDecomposition;

						return ToGeneralBandMatrix(allocateForLUDecomposition: true).GetLUDecomposition(overwriteMatrix: true);
					}

				case MatrixStructure.Symmetric:
					// Cholesky is tried only for real element types; otherwise LU is used
					// directly.
					if (Operations<T>.IsReal)
					{
						CholeskyDecomposition<T> choleskyDecomposition = GetCholeskyDecomposition(overwriteMatrix: false);
						if (choleskyDecomposition.TryDecompose())
							return choleskyDecomposition;
					}

					// Symmetry permits CholeskyDecomposition, which doesn't need extra space; however
					// did not succeed due to lack of positive-definiteness, need an extra 2 diagonals at least for LUDecomposition
					BandMatrix<T> allocatedMatrix = ToGeneralBandMatrix(allocateForLUDecomposition: true);
					return allocatedMatrix.GetLUDecomposition(overwriteMatrix: true);

				case MatrixStructure.General:
					// A general band matrix is factored without overwriting, so the matrix values
					// survive the call.
					return GetLUDecomposition(overwriteMatrix: false);
			}

			// Triangular and other structures have no factorization here; callers switch on
			// structure and never reach this.
			return null;
		}

		/// <summary>
		/// Creates an LU decomposition of the matrix.
		/// </summary>
		/// <param name="overwriteMatrix">If <see lanuage="true"/>,
		/// permits the LU decomposition algorithm to overwrite
		/// the values of the matrix instance to which it is applied.</param>
		/// <returns>A <see cref="LUDecomposition{T}"/>.</returns>
		/// <remarks>
		/// <para>This member overrides the default to
		/// create a specialized band LU decomposition.</para>
		/// </remarks>
		public override LUDecomposition<T> GetLUDecomposition(bool overwriteMatrix)
		{
			return BandDecompositionFactory<T>.Instance.CreateLU(this, overwriteMatrix);
		}

		/// <summary>
		/// Creates a Cholesky decomposition of the matrix.
		/// </summary>
		/// <param name="overwriteMatrix">If <see lanuage="true"/>,
		/// permits the Cholesky decomposition algorithm to overwrite
		/// the values of the matrix instance to which it is applied.</param>
		/// <returns>A <see cref="CholeskyDecomposition{T}"/> that represents
		/// the original matrix.</returns>
		/// <exception cref="InvalidOperationException">The current matrix is
		/// not square or symmetrical.</exception>
		/// <remarks>
		/// <para>This member overrides the default to
		/// create a specialized band Cholesky decomposition.</para>
		/// </remarks>		
		public override CholeskyDecomposition<T> GetCholeskyDecomposition(bool overwriteMatrix)
		{
			// Cholesky needs a symmetric matrix and throws for any other.
			if (!IsSymmetrical)
				throw new InvalidOperationException();

			BandMatrix<T> matrix = this;

			// A general band that happens to be symmetric is copied into symmetric band storage
			// first.
			if (Structure != MatrixStructure.Symmetric)
			{
				// The decomposition requires symmetric band storage
				matrix = BandMatrix<T>.ExtractSymmetric(this, storage.UpperBandwidth, MatrixTriangle.Upper);
			}

			return BandDecompositionFactory<T>.Instance.CreateCholesky(matrix, overwriteMatrix);
		}

		/// <summary>
		/// Finds an exact or least-squares solution of the equation
		/// <b>op(left) == <paramref name="rightHandSide"/></b>.
		/// </summary>
		/// <param name="operation">A <see cref="TransposeOperation"/> representing
		/// the <see cref="LinearOperator{T}.TransposeOperation"/> to perform
		/// on the <see cref="BandMatrix{T}"/> instance before solving.</param>
		/// <param name="rightHandSide">The value of the right-hand side in the equation
		/// to solve. The length of the vector must correspond to the number of columns in
		/// the left operand.</param>
		/// <param name="result">A vector to hold the result. If this 
		/// vector is <c>null</c>, the method creates a new vector to hold the
		/// result.</param>
		/// <returns>A vector representing the solution.</returns>
		/// <exception cref="InvalidOperationException">The matrix structure is not one of the permissible
		/// values in the table below.</exception>
		/// <remarks>
		/// <para>This member overrides <see cref="LinearOperator{T}.SolveInto(TransposeOperation,Vector{T},Vector{T})"/>.
		/// </para>
		/// <para>
		/// Valid options for the
		/// <see cref="Matrix{T}.Structure">Structure</see> value are given in the
		/// following table.
		/// </para>
		/// <list type="table">
		///		<timestamp>This exception is thrown if the
		///		<see cref="Matrix{T}.Structure">Structure member</see>
		///		for the matrix has an invalid value.</timestamp>
		///		<listheader>
		///			<term>Invalid <see cref="Matrix{T}.Structure">Structure</see> value</term>
		///			<description>Description of invalid <see cref="Matrix{T}.Structure"/> value</description>
		///		</listheader>
		///		<item>
		///			<term><b>General</b></term>
		///			<description>LU decomposition is used to factor the regularized (i.e., adding
		///			bands) matrix and solve the linear system of equations.</description>
		///		</item>
		///		<item>
		///			<term><b>UpperTriangular or LowerTriangular</b></term>
		///			<description>Uses a banded triangular solve.</description>
		///		</item>
		///		<item>
		///			<term><b>Symmetric</b></term>
		///			<description>Cholesky factorization or, if this is unsuccessful, LU decomposition
		///			is used to factor the regularized matrix and solve the linear system of equations.</description>
		///		</item>
		///</list>
		/// </remarks>
		public override Vector<T> SolveInto(TransposeOperation operation, Vector<T> rightHandSide, Vector<T> result)
		{
			Require.NotNull(this, null);
			Require.NotNull(rightHandSide, "rightHandSide");

			// The right-hand side length is checked against the column count.
			if (ColumnCount != rightHandSide.Length)
				throw new DimensionMismatchException(DimensionType.Length, "rightHandSide", DimensionType.Column);

			operation = operation & Operations<T>.TransposeOperationMask; // remove irrelevant operations

			DenseVector<T> solution;

			switch (Structure)
			{
				case MatrixStructure.UpperTriangular:
				case MatrixStructure.LowerTriangular:
					if (result == null)
						result = Vector.Create<T>(rightHandSide.Length);
					else if (result.Length != rightHandSide.Length)
						throw ExceptionHelper.MultiOperandLengthMismatch("rightHandSide", "result");

					// A triangular solve needs at least as many rows as columns.
					if (RowCount < ColumnCount)
						throw new DimensionMismatchException(ExceptionMessages.GetString("matrixNotSquareInstance"));

					// A zero on the diagonal makes the triangular system singular, which is
					// reported before solving.
					if (Operations<T>.IsZero(Vector.AbsoluteMin(GetDiagonal())))
						throw new MatrixSingularException();

					// The solve is done in place in solution, which holds the right-hand side on
					// entry.
					rightHandSide.CopyTo(result);
					solution = result.AsDenseVector();

					LinearAlgebraOperations.BandTriangularSolveInPlace(
							this.ArrayAttributes.StoredTriangle,
							operation,
							this.MatrixDiagonal,
							ColumnCount,
							this.Bandwidth,
							storage.ArrayValues,
							solution.Storage);

					return solution.CopyTo(result);

				case MatrixStructure.Symmetric:
				case MatrixStructure.General:
					// Use Cholesky or LU decomposition
					return this.GetLUOrCholeskyOperator().SolveInto(operation, rightHandSide, result);

				default:
					throw new InvalidOperationException();
			}
		}

		/// <summary>
		/// Finds an exact or least-squares solution of the linear matrix equation
		/// <b>op(left) == rightHandSide</b> where <b>left</b> is the current matrix,
		/// and <b>rightHandSide</b> is a matrix that has the same number of rows as
		/// <b>left</b>.
		/// </summary>
		/// <param name="operation">A <see cref="TransposeOperation"/> value
		/// indicating the operation to perform on the current matrix before
		/// solving the matrix equation.</param>
		/// <param name="rightHandSide">A matrix that contains the right hand side of
		/// the linear matrix equation. The number of rows of <paramref name="rightHandSide"/>
		/// must equal the number of columns in the current matrix.</param>
		/// <param name="result">The matrix that will receive the solution of the
		/// linear matrix equation. If this matrix is not <c>null</c>, it must have the
		/// same dimensions as <paramref name="rightHandSide"/>.</param>
		/// <returns>The solution of the linear matrix equation <b>op(left) == rightHandSide</b>.</returns>
		/// <exception cref="DimensionMismatchException"><paramref name="result"/> has the wrong
		/// dimensions.</exception>
		/// <exception cref="InvalidOperationException">The matrix structure is not a recognized
		/// value.</exception>
		/// <remarks>
		/// <para>This member overrides <see cref="LinearOperator{T}.SolveInto(TransposeOperation,Matrix{T},Matrix{T})"/>.
		/// </para>
		/// <para>
		/// Valid options for the
		/// <see cref="Matrix{T}.Structure">Structure</see> value are given in the
		/// following table.
		/// </para>
		/// <list type="table">
		///		<timestamp>This exception is thrown if the
		///		<see cref="Matrix{T}.Structure">Structure member</see>
		///		for the matrix has an invalid value.</timestamp>
		///		<listheader>
		///			<term>Invalid <see cref="Matrix{T}.Structure">Structure</see> value</term>
		///			<description>Description of invalid <see cref="Matrix{T}.Structure"/> value</description>
		///		</listheader>
		///		<item>
		///			<term><b>General</b></term>
		///			<description>LU decomposition is used to factor the regularized (i.e., adding empty
		///			bands) matrix and solve the linear system of equations.</description>
		///		</item>
		///		<item>
		///			<term><b>UpperTriangular or LowerTriangular</b></term>
		///			<description>Uses a banded triangular solve.</description>
		///		</item>
		///		<item>
		///			<term><b>Symmetric</b></term>
		///			<description>Cholesky factorization or, if this is unsuccessful, LU decomposition
		///			is used to factor the regularized matrix and solve the linear system of equations.</description>
		///		</item>
		///</list>
		/// </remarks>
		public override Matrix<T> SolveInto(TransposeOperation operation, Matrix<T> rightHandSide, Matrix<T> result)
		{
			Require.NotNull(this, null);
			Require.NotNull(rightHandSide, "rightHandSide");

			VectorOperations.TestMultiplyOrSolveAsLeftOperations(this, rightHandSide, "rightHandSide");

			switch (Structure)
			{
				case MatrixStructure.UpperTriangular:
				case MatrixStructure.LowerTriangular:
					if (result == null)
						result = Matrix.Create<T>(rightHandSide.RowCount, rightHandSide.ColumnCount);
					else
						VectorOperations.TestSameDimensions(rightHandSide, "rightHandSide", result, "result");

					if (Operations<T>.IsZero(Vector.AbsoluteMin(GetDiagonal())))
						throw new MatrixSingularException();

					rightHandSide.CopyTo(result);
					DenseMatrix<T> resultMatrix = result.AsDenseMatrix();
					Int32 info;
					// The solve overwrites resultMatrix in place, which is copied back into
					// result.
					CoreImplementations<T>.Decompositions.BandTriangularSolve(
						this.ArrayAttributes.StoredTriangle, operation, this.MatrixDiagonal, RowCount, Bandwidth, result.ColumnCount
						, storage.ArrayValues, resultMatrix.Storage,
						out info);

					return resultMatrix.CopyTo(result);

				case MatrixStructure.Symmetric:
				case MatrixStructure.General:
					// Use Cholesky or LU decomposition
					return this.GetLUOrCholeskyOperator().SolveInto(operation, rightHandSide, result);

				default:
					throw new InvalidOperationException();
			}
		}

		/// <summary>
		/// Returns the determinant of the current matrix.
		/// </summary>
		/// <returns>The determinant of the current matrix.</returns>
		public override T GetDeterminant()
		{
			Require.NotNull(this, null);

			switch (Structure)
			{
				case MatrixStructure.UpperTriangular:
				case MatrixStructure.LowerTriangular:
					ArrayAttributes attributes = this.ArrayAttributes;
					// A unit-diagonal triangular matrix has determinant one.
					if (attributes.IsUnitDiagonal)
						return Operations<T>.One;

					// A triangular determinant is the product of the diagonal, which is storage
					// row ku.
					T product = storage.ArrayValues[storage.UpperBandwidth, 0];
					for (Int32 column = 1; column < RowCount; ++column)
						product = Operations<T>.Multiply(product, storage.ArrayValues[storage.UpperBandwidth, column]);

					return product;

				case MatrixStructure.Symmetric:
				case MatrixStructure.General:
					return GetLUOrCholeskyOperator().GetDeterminant();
			}

			throw new InvalidOperationException();
		}

		/// <summary>
		/// Returns the inverse of the current matrix.
		/// </summary>
		/// <param name="overwrite">This parameter is not used.</param>
		/// <returns>The inverse of the current matrix.</returns>
		/// <remarks>
		/// <para>
		/// Valid options for the
		/// <see cref="Matrix{T}.Structure">Structure</see> value are given in the
		/// following table.
		/// </para>
		/// <list type="table">
		///		<timestamp>This exception is thrown if the
		///		<see cref="Matrix{T}.Structure">Structure member</see>
		///		for the matrix has an invalid value.</timestamp>
		///		<listheader>
		///			<term>Invalid <see cref="Matrix{T}.Structure">Structure</see> value</term>
		///			<description>Description of invalid <see cref="Matrix{T}.Structure"/> value</description>
		///		</listheader>
		///		<item>
		///			<term><b>General</b></term>
		///			<description>LU decomposition is used to factor the regularized (i.e., adding
		///			bands) matrix and solve the linear system of equations corresponding to the
		///			inverse of the matrix.</description>
		///		</item>
		///		<item>
		///			<term><b>UpperTriangular or LowerTriangular</b></term>
		///			<description>Not supported; the method returns <c>null</c>.</description>
		///		</item>
		///		<item>
		///			<term><b>Symmetric</b></term>
		///			<description>Cholesky factorization or, if this is unsuccessful, LU decomposition
		///			is used to factor the regularized matrix and solve the linear system of equations
		///			corresponding to the inverse of the matrix.</description>
		///		</item>
		///</list>
		/// </remarks>
		public override Matrix<T> GetInverse(bool overwrite)
		{
			Require.NotNull(this, null);

			switch (Structure)
			{
				case MatrixStructure.UpperTriangular:
				case MatrixStructure.LowerTriangular:
					// Triangular band matrices have no inverse here; null is returned.
					return null;

				case MatrixStructure.Symmetric:
				case MatrixStructure.General:
					return this.GetLUOrCholeskyOperator().GetInverse();
			}

			throw new InvalidOperationException();
		}

		/// <summary>
		/// Indicates whether the matrix, when considered as a linear operator, is invertable.
		/// </summary>
		/// <returns><c>true</c> if the operator cannot be inverted, otherwise <c>false</c>.</returns>
		/// <remarks>
		/// Triangular band matrices are reported as not singular. For structures other
		/// than general, symmetric or triangular, an <see cref="InvalidOperationException"/> is thrown.
		/// </remarks>
		public override Boolean IsSingular()
		{
			switch (Structure)
			{
				case MatrixStructure.UpperTriangular:
				case MatrixStructure.LowerTriangular:
					// Triangular band matrices are reported not singular without checking the
					// diagonal.
					return false;

				case MatrixStructure.Symmetric:
				case MatrixStructure.General:
					return this.GetLUOrCholeskyOperator().IsSingular();
			}

			throw new InvalidOperationException();
		}

		/// <summary>
		/// Estimates the condition number of the current <see cref="BandMatrix{T}"/>.
		/// </summary>
		/// <returns>An estimate of the condition number.</returns>
		/// <remarks>
		/// <para>
		/// For general and symmetric band matrices, the estimate is computed from
		/// an LU or Cholesky decomposition. For triangular band matrices, the
		/// default value of <typeparamref name="T"/> is returned.
		/// </para>
		/// </remarks>
		public override T EstimateConditionNumber()
		{
			switch (Structure)
			{
				case MatrixStructure.UpperTriangular:
				case MatrixStructure.LowerTriangular:
					// Triangular band matrices get the default value of T instead of an estimate.
					return default(T);

				case MatrixStructure.Symmetric:
				case MatrixStructure.General:
					return this.GetLUOrCholeskyOperator().EstimateConditionNumber();
			}

			throw new InvalidOperationException();
		}

		#region ISerializable Members

		/// <summary>
		/// Returns the object data that should be serialized.
		/// </summary>
		/// <param name="info">The <see cref="SerializationInfo"/> object to put
		/// data in.</param>
		/// <param name="context">The <see cref="StreamingContext"/> for the
		/// serialization operation.</param>
		/// <remarks>
		/// <para>
		/// This member overrides the implementation of <see cref="Matrix{T}.GetObjectData"/>
		/// to provide data specific for the <see cref="BandMatrix{T}"/> object. The base
		/// implementation is also called to serialize the data for the
		/// <see cref="Matrix{T}"/>.
		/// </para>
		/// </remarks>
		[SecurityCritical]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			Require.NotNull(info, "info");

			base.GetObjectData(info, context);

			// The whole value array is written, including slots outside the matrix, so the
			// deserializing constructor can rebuild the layout from the widths.
			info.AddValue("values", this.storage.ArrayValues.Values, this.storage.ArrayValues.Values.GetType());
			info.AddValue("offset", this.storage.ArrayValues.Offset);
			info.AddValue("kl", LowerBandwidth);
			// The storage upper width is written, which for symmetric storage equals the full
			// bandwidth; reading it back depends on that.
			info.AddValue("ku", storage.UpperBandwidth);
		}
		#endregion

		/// <summary>
		/// Exposes the raw band array, including the slanted layout and any LU room; callers write
		/// into the matrix through it.
		/// </summary>
		internal Array2D<T> Storage { get { return storage.ArrayValues; } }

		/// <summary>
		/// Debugger display of rows, columns, widths and structure flags.
		/// </summary>
		private class DebugView
		{
			private BandMatrix<T> matrix;

			public DebugView(BandMatrix<T> matrix)
			{
				this.matrix = matrix;
			}

			public RowCollection<T> Rows
			{
				get { return matrix.Rows; }
			}

			public ColumnCollection<T> Columns
			{
				get { return matrix.Columns; }
			}

			public Int32 LowerBandwidth
			{
				get { return matrix.LowerBandwidth; }
			}

			public Int32 UpperBandwidth
			{
				get { return matrix.UpperBandwidth; }
			}

			public Boolean IsSymmetrical
			{
				get { return matrix.IsSymmetrical; }
			}

			public Boolean IsUnitDiagonal
			{
				get { return matrix.IsUnitDiagonal; }
			}

			public Boolean IsUpperTriangular
			{
				get { return matrix.IsUpperTriangular; }
			}

			public Boolean IsLowerTriangular
			{
				get { return matrix.IsLowerTriangular; }
			}
		}
	}
}
