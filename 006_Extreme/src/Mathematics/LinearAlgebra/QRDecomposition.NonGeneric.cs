using System;

namespace Extreme.Mathematics.LinearAlgebra
{
	/// <summary>
	/// Provides methods to compute and use the QR decomposition of a <see cref="Matrix"/>
	/// object.
	/// </summary>
	/// <remarks>
	/// <para>
	/// This class performes the QR decomposition of a matrix, using
	/// Householder reflections. It is derived from the <see cref="Decomposition"/> class,
	/// which provides the base functionality.
	/// </para>
	/// <para>
	/// The QR decomposition can be used to solve systems of linear equations. If
	/// the system is overdetermined, the method returns least squares solutions.
	/// </para>
	/// <note>
	/// Methods from this class are also available through the <see cref="Matrix"/> class.
	/// They provide an easy interface to the methods of this class, but offer no control
	/// over the algorithms or parameters used.
	/// </note>
	/// </remarks>
	/// <filterpriority>2</filterpriority>
	[System.Diagnostics.CodeAnalysis.SuppressMessage( "Microsoft.Naming", "CA1720" )]
	public sealed class QRDecomposition : Decomposition, ILeastSquaresSolver
	{
		/// <summary>
		/// Contains the result of the decomposition.
		/// </summary>
		GeneralMatrix qr;
		/// <summary>
		/// Householder scalars from the factorisation, one for each reflection, so its length is
		/// min(rows, columns).
		/// </summary>
		GeneralVector tau;
		/// <summary>
		/// Cached explicit orthogonal factor, built on first use by OrthogonalFactor.
		/// </summary>
		GeneralMatrix Q;
		/// <summary>
		/// Singularity threshold for the diagonal of R; both constructors rescale it by the row
		/// count.
		/// </summary>
		double tolerance = 2.2250738585072014e-16;

		/// <summary>
		/// Initializes a new instance of the <see cref="QRDecomposition"/> class, using the
		/// provided <see cref="Matrix"/>.
		/// </summary>
		/// <param name="matrix"><see cref="Matrix"/> to decompose.</param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="matrix"/> is <see langword="null"/>.
		/// </exception>
		public QRDecomposition( Matrix matrix )
			: base( matrix )
		{
			if ( matrix == null )
			{
				ThrowException.ArgumentNull( "matrix" );
			}
			// The threshold grows with the row count, so for 100 rows it is 100 times the base
			// value.
			tolerance = matrix.rowCount * 2.2250738585072014e-16;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="QRDecomposition"/> class, using the
		/// provided <see cref="GeneralMatrix"/>.
		/// </summary>
		/// <param name="matrix"><see cref="GeneralMatrix"/> to decompose.</param>
		/// <param name="overwrite">
		/// <see langword="true"/> to allow the algorithm to overwrite the data in the matrix
		/// to conserve memory; otherwise, <see langword="false"/>. The default value
		/// is <see langword="false"/>.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="matrix"/> is <see langword="null"/>.
		/// </exception>
		public QRDecomposition( GeneralMatrix matrix, bool overwrite )
			: base( matrix, overwrite )
		{
			if ( matrix == null )
			{
				ThrowException.ArgumentNull( "matrix" );
			}
			tolerance = matrix.rowCount * 2.2250738585072014e-16;
		}

		#region Public Methods

		/// <summary>
		/// Executes the decomposition.
		/// </summary>
		/// <remarks>
		/// This method executes the decomposition of a matrix. Because the decomposition does not
		/// depend on user input once it is started, you do not normally need to call this method
		/// explicitly. Other methods call it automatically.
		/// </remarks>
		public override void Decompose()
		{
			// Decompose runs at most once; every later call returns at once and reuses qr and tau.
			if ( Done )
			{
				return;
			}

			// Preserve the input matrix
			if ( null == qr )
			{
				// Only when the caller allows overwriting and the input is already a GeneralMatrix
				// is it factored in place; otherwise a copy is made and the input keeps its
				// values.
				if ( BaseMatrix is GeneralMatrix && Overwrite )
				{
					qr = (GeneralMatrix)BaseMatrix;
				}
				else
				{
					qr = BaseMatrix.ToGeneralMatrix();
				}
			}

			// Create block of data
			Kernel.DoubleDataBlock data = new Kernel.DoubleDataBlock( qr );

			// tau must exist before Dgeqrf runs, because the routine writes the reflection scalars
			// into it.
			tau = new GeneralVector( Math.Min( qr.rowCount, qr.columnCount ) );
			int info;

			// Execute LAPACK algorithm.
			Kernel.Lapack.Dgeqrf( qr.rowCount, qr.columnCount,
				data.Data, data.Offset, data.Stride,
				tau.data, tau.offset,
				out info );

			// Restore result data.
			data.Restore( qr );

			// Work out if the matrix is singular
			Vector diagonalElements = qr.GetDiagonal( 0 );
			// A diagonal entry of R at or below the threshold marks the matrix as singular, but
			// the factorisation is still kept and Done is still set.
			if ( diagonalElements.AbsoluteMin() <= tolerance )
			{
				SetSingular();
			}


			// Mark the end of processing.
			Done = true;
		}

		/// <overloads>
		/// <summary>
		/// Multiplies a <see cref="Vector"/> object by the orthogonal factor.
		/// </summary>
		/// 	<summary>
		/// This method multiplies a <see cref="Vector"/> with the orthogonal factor of the
		/// decomposition.
		/// </summary>
		/// <remarks>
		/// <para>
		/// The orthogonal factor is the matrix Q of the decomposition of the <see cref="Matrix"/>
		/// under decomposition. The orthogonal factor has the property that its transpose times
		/// itself is the identity matrix. This method multiplies a vector with Q. The result
		/// can be usually be written Q * <paramref name="vector"/>.
		/// </para>
		/// </remarks>
		/// <param name="vector">The <see cref="Vector"/> to multiply with the orthogonal factor.</param>
		/// <returns>The product of the orthogonal factor and <paramref name="vector"/>.</returns>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="vector"/> is <see langword="null"/>.
		/// </exception>
		/// <exception cref="DimensionMismatchException">
		/// <para>
		/// <paramref name="vector"/> has fewer rows than the <see cref="Matrix"/> with which
		/// this decomposition was constructed.
		/// </para>
		/// </exception>
		/// <filterpriority>1</filterpriority>
		public GeneralVector ApplyQ( GeneralVector vector )
		{
			// Equal to ApplyQ(TransposeOperation.None, vector): the vector is overwritten with Q
			// times itself and returned.
			return ApplyQ( TransposeOperation.None, vector );
		}

		/// <summary>
		/// This method multiplies a <see cref="Vector"/> with the orthogonal factor or the
		/// transpose of the orthogonal factor of the decomposition.
		/// </summary>
		/// <remarks>
		/// <para>
		/// The orthogonal factor is the matrix Q of the decomposition of the <see cref="Matrix"/>
		/// under decomposition. The orthogonal factor has the property that its transpose times
		/// itself is the identity matrix. This method multiplies a vector with Q. The result
		/// can be usually be written Q * <paramref name="vector"/>.
		/// </para>
		/// <para>
		/// If the transpose is being used, the result can be usually be written
		/// Q<sup>T</sup> * <paramref name="vector"/>.
		/// </para>
		/// </remarks>
		/// <param name="operation">
		/// <see cref="TransposeOperation.None"/> to multiply with Q; 
		/// <see cref="TransposeOperation.Transpose"/> to multiply with the transpose of Q.
		/// </param>
		/// <param name="vector">The <see cref="Vector"/> to multiply with the orthogonal factor.</param>
		/// <returns>The product of the orthogonal factor and <paramref name="vector"/>.</returns>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="vector"/> is <see langword="null"/>.
		/// </exception>
		/// <exception cref="DimensionMismatchException">
		/// <para>
		/// <paramref name="vector"/> has fewer rows than the <see cref="Matrix"/> with which
		/// this decomposition was constructed.
		/// </para>
		/// </exception>
		/// <filterpriority>1</filterpriority>
		public GeneralVector ApplyQ( TransposeOperation operation, GeneralVector vector )
		{
			if ( vector == null )
			{
				ThrowException.ArgumentNull( "vector" );
			}
			// The length must equal the row count exactly, not merely be at least that long.
			if ( vector.length != BaseMatrix.rowCount )
			{
				throw new DimensionMismatchException( DimensionType.Length, "vector", DimensionType.Row );
			}
			Decompose();

			int info, rightHandSideOffset;
			// Dormqr needs contiguous storage, so the vector's data is copied out, transformed,
			// and then copied back.
			double[] rightHandSideData = Kernel.CopyToContiguousStorage( vector, out rightHandSideOffset );

			Kernel.Lapack.Dormqr( MatrixOperationSide.Left, operation,
				vector.length, 1, Math.Min( qr.columnCount, qr.rowCount ),
				qr.data, qr.offset, qr.stride,
				tau.data, tau.offset,
				rightHandSideData, rightHandSideOffset, rightHandSideData.Length,
				out info );

			// Restore result data.
			Kernel.CopyFromContiguousStorage( rightHandSideData, vector );
			return vector;
		}

		/// <overloads>
		/// <summary>
		/// Multiplies a <see cref="GeneralMatrix"/> by the orthogonal factor or the
		/// transpose of the orthogonal factor of the decomposition.
		/// </summary>
		/// <summary>
		/// This method multiplies a <see cref="GeneralMatrix"/> with the orthogonal factor
		/// of the decomposition.
		/// </summary>
		/// <remarks>
		/// <para>
		/// The orthogonal factor is the matrix Q of the decomposition of the <see cref="Matrix"/>
		/// under decomposition. The orthogonal factor has the property that its transpose times
		/// itself is the identity matrix. This method multiplies <paramref name="matrix"/> with Q
		/// from the left. The result can be usually be written Q * <paramref name="matrix"/>.
		/// </para>
		/// </remarks>
		/// <param name="matrix">The <see cref="GeneralMatrix"/> to multiply with the orthogonal
		/// factor.</param>
		/// <returns>The product of the orthogonal factor and <paramref name="matrix"/>.</returns>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="matrix"/> is <see langword="null"/>.
		/// </exception>
		/// <exception cref="RowMismatchException">
		/// <para>
		/// <paramref name="matrix"/> has fewer rows than the <see cref="Matrix"/> with which
		/// this decomposition was constructed.
		/// </para>
		/// </exception>
		/// <filterpriority>1</filterpriority>
		public GeneralMatrix ApplyQ( GeneralMatrix matrix )
		{
			return ApplyQ( MatrixOperationSide.Left, TransposeOperation.None, matrix );
		}

		/// <summary>
		/// This method multiplies a <see cref="GeneralMatrix"/> with the orthogonal factor
		/// or the its transpose of the decomposition.
		/// </summary>
		/// <remarks>
		/// <para>
		/// The orthogonal factor is the matrix Q of the decomposition of the <see cref="Matrix"/>
		/// under decomposition. The orthogonal factor has the property that its transpose times
		/// itself is the identity matrix. This method multiplies <paramref name="matrix"/> with Q
		/// from the left. The result can be usually be written Q * <paramref name="matrix"/>.
		/// </para>
		/// <para>
		/// If the transpose is being used, the result can be usually be written
		/// Q<sup>T</sup> * <paramref name="matrix"/>.
		/// </para>
		/// </remarks>
		/// <param name="side">
		/// <see cref="MatrixOperationSide.Left"/> to multiply with Q from the left;
		/// <see cref="MatrixOperationSide.Right"/> to multiply with Q from the right.
		/// </param>
		/// <param name="operation">
		/// <see cref="TransposeOperation.None"/> to multiply with Q; 
		/// <see cref="TransposeOperation.Transpose"/> to multiply with the transpose of Q.
		/// </param>
		/// <param name="matrix">The <see cref="GeneralMatrix"/> to multiply with the orthogonal
		/// factor.</param>
		/// <returns>The product of the orthogonal factor and <paramref name="matrix"/>.</returns>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="matrix"/> is <see langword="null"/>.
		/// </exception>
		/// <exception cref="RowMismatchException">
		/// <para>
		/// <paramref name="matrix"/> has fewer rows than the <see cref="Matrix"/> with which
		/// this decomposition was constructed.
		/// </para>
		/// </exception>
		/// <filterpriority>1</filterpriority>
		public GeneralMatrix ApplyQ( MatrixOperationSide side, TransposeOperation operation, GeneralMatrix matrix )
		{
			if ( matrix == null )
			{
				ThrowException.ArgumentNull( "matrix" );
			}
			// On the left the matrix's row count must equal the factored matrix's row count; on
			// the right its column count must.
			if ( side == MatrixOperationSide.Left )
			{
				if ( matrix.rowCount != BaseMatrix.rowCount )
				{
					throw Matrix.RowMismatchException( "matrix" );
				}
			}
			else
			{
				if ( matrix.columnCount != BaseMatrix.rowCount )
				{
					throw new DimensionMismatchException( DimensionType.Column, "matrix", DimensionType.Row );
				}
			}
			Decompose();

			int info;

			Kernel.Lapack.Dormqr( side, operation,
				matrix.rowCount, matrix.columnCount, Math.Min( qr.columnCount, qr.rowCount ),
				qr.data, qr.offset, qr.stride,
				tau.data, tau.offset,
				matrix.data, matrix.offset, matrix.stride,
				out info );

			// The product overwrites the argument in place; the same object is returned.
			return matrix;
		}

		/// <overloads>
		/// <summary>
		/// Multiplies a matrix by the orthogonal factor or the
		/// transpose of the orthogonal factor of the decomposition.
		/// </summary>
		/// <summary>
		/// Multiplies a matrix by the orthogonal factor or the
		/// transpose of the orthogonal factor of the decomposition.
		/// </summary>
		/// <param name="operation">
		/// <see cref="TransposeOperation.None"/> to multiply with Q from the left;
		/// <see cref="TransposeOperation.Transpose"/> to multiply with the transpose of Q from the left.
		/// </param>
		/// <param name="matrix">The <see cref="GeneralMatrix"/> to multiply with the orthogonal
		/// factor.</param>
		/// <returns>The product of the orthogonal factor and <paramref name="matrix"/>.</returns>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="matrix"/> is <see langword="null"/>.
		/// </exception>
		/// <exception cref="RowMismatchException">
		/// <para>
		/// <paramref name="matrix"/> has fewer rows than the <see cref="Matrix"/> with which
		/// this decomposition was constructed.
		/// </para>
		/// </exception>
		/// <filterpriority>1</filterpriority>
		public GeneralMatrix ApplyQ( TransposeOperation operation, GeneralMatrix matrix )
		{
			return ApplyQ( MatrixOperationSide.Left, operation, matrix );
		}
		#endregion

		#region Properties
		/// <summary>
		/// Returns the upper-triangular factor of the decomposition.
		/// </summary>
		/// <remarks>
		/// <para>
		/// When the property is accessed, the decomposition is executed if it has
		/// not yet been done.
		/// </para>
		/// </remarks>
		/// <value>
		/// A <see cref="TriangularMatrix"/> that is the upper-triangular factor of the
		/// decomposition.
		/// </value>
		/// <filterpriority>1</filterpriority>
		public TriangularMatrix UpperTriangularFactor
		{
			get
			{
				Decompose();
				return TriangularMatrix.ExtractUpperTriangle( qr );
			}
		}

		/// <summary>
		/// Returns the trimmed upper-triangular factor of the decomposition.
		/// </summary>
		/// <value>
		/// A <see cref="TriangularMatrix"/> that is the upper-triangular factor of the
		/// decomposition with dimensions trimmed to fit the dimensions of the matrix
		/// under decomposition.
		/// </value>
		/// <remarks>
		/// When the property is accessed, the decomposition is executed if it has
		/// not yet been done.
		/// </remarks>
		/// <filterpriority>1</filterpriority>
		public TriangularMatrix TrimmedUpperTriangularFactor
		{
			get
			{
				Decompose();
				// For a tall or square matrix only the top columnCount by columnCount block of R
				// is returned. The zero rows below it are dropped.
				if ( qr.rowCount >= qr.columnCount )
				{
					return TriangularMatrix.ExtractUpperTriangle( qr, qr.columnCount, qr.columnCount, MatrixDiagonalMode.NonUnitDiagonal );
				}
				else
				{
					return TriangularMatrix.ExtractUpperTriangle( qr );
				}
			}
		}

		/// <summary>
		/// Returns the orthogonal factor of the decomposition.
		/// </summary>
		/// <value>
		/// A <see cref="GeneralMatrix"/> that is the orthogonal factor of the decomposition.
		/// </value>
		/// <remarks>
		/// When the property is accessed, the decomposition is executed if it has
		/// not yet been done.
		/// </remarks>
		/// <filterpriority>1</filterpriority>
		public GeneralMatrix OrthogonalFactor
		{
			get
			{
				Decompose();
				// Q is built by applying the reflections to a rows by rows identity matrix, then
				// cached for later calls.
				if ( null == Q )
				{
					Q = GeneralMatrix.GetIdentity( qr.rowCount );
					ApplyQ( Q );
				}
				return Q;
			}
		}

		#endregion

		#region Solution of Equations

		/// <summary>
		/// Solves a system of linear equations, with the <see cref="Matrix"/>
		/// passed to the constructor as the left hand side and <paramref name="rightHandSide"/>
		/// as the right hand side.
		/// </summary>
		/// <param name="rightHandSide">A <see cref="Vector"/> that is the right hand side
		/// of the system of equations.</param>
		/// <param name="overwrite">
		/// <see langword="true"/> to allow the algorithm to overwrite the data in the matrix
		/// to conserve memory; otherwise, <see langword="false"/>. The default value
		/// is <see langword="false"/>.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="rightHandSide"/> is <see langword="null"/>.
		/// </exception>
		/// <exception cref="NotSquareException">
		/// The <see cref="Matrix"/> passed to the constructor is not square.
		/// </exception>
		/// <exception cref="DimensionMismatchException">
		/// <para>
		/// <paramref name="rightHandSide"/> has fewer rows than the <see cref="Matrix"/> with which
		/// this decomposition was constructed.
		/// </para>
		/// </exception>
		/// <filterpriority>1</filterpriority>
		[System.Diagnostics.CodeAnalysis.SuppressMessage( "Microsoft.Design", "CA1062" )]
		public override GeneralVector Solve( GeneralVector rightHandSide, bool overwrite )
		{
			if ( rightHandSide == null )
			{
				ThrowException.ArgumentNull( "rightHandSide" );
			}
			// Only square systems are accepted here; overdetermined systems go through
			// LeastSquaresSolve.
			if ( BaseMatrix.rowCount != BaseMatrix.columnCount )
			{
				throw Matrix.NotSquareException();
			}
			if ( BaseMatrix.rowCount != rightHandSide.Length )
			{
				throw new DimensionMismatchException( DimensionType.Length, "rightHandSide", DimensionType.Row );
			}
			Decompose();

			// Copy to new storage to not overwrite rightHandSide value.
			GeneralVector b = rightHandSide;
			if ( !overwrite )
			{
				b = (GeneralVector)rightHandSide.Clone();
			}

			// Multiply right hand side with orthogonal factor.
			ApplyQ( TransposeOperation.Transpose, b );

			// Solve for x.
			this.UpperTriangularFactor.Solve( b, true );

			return b;
		}

		/// <summary>
		/// Solves a system of linear equations, with the <see cref="Matrix"/>
		/// passed to the constructor as the left hand side and <paramref name="rightHandSide"/>
		/// as the right hand side.
		/// </summary>
		/// <param name="rightHandSide">A <see cref="GeneralMatrix"/> that is the right hand side
		/// of the system of equations.</param>
		/// <param name="overwrite">
		/// <see langword="true"/> to allow the algorithm to overwrite the data in the matrix
		/// to conserve memory; otherwise, <see langword="false"/>. The default value
		/// is <see langword="false"/>.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="rightHandSide"/> is <see langword="null"/>.
		/// </exception>
		/// <exception cref="NotSquareException">
		/// The <see cref="Matrix"/> passed to the constructor is not square.
		/// </exception>
		/// <exception cref="RowMismatchException">
		/// <para>
		/// <paramref name="rightHandSide"/> has fewer rows than the <see cref="Matrix"/> with which
		/// this decomposition was constructed.
		/// </para>
		/// </exception>
		/// <filterpriority>1</filterpriority>
		[System.Diagnostics.CodeAnalysis.SuppressMessage( "Microsoft.Design", "CA1062" )]
		public override GeneralMatrix Solve( GeneralMatrix rightHandSide, bool overwrite )
		{
			if ( rightHandSide == null )
			{
				ThrowException.ArgumentNull( "rightHandSide" );
			}
			if ( BaseMatrix.rowCount != BaseMatrix.columnCount )
			{
				throw Matrix.NotSquareException();
			}
			if ( BaseMatrix.rowCount != rightHandSide.rowCount )
			{
				throw Matrix.RowMismatchException( "rightHandSide" );
			}

			Decompose();

			// Copy to new storage to not overwrite rightHandSide value.
			GeneralMatrix b = rightHandSide;
			if ( !overwrite )
			{
				b = rightHandSide.ToGeneralMatrix();
			}

			// Multiply right hand side with orthogonal factor.
			ApplyQ( TransposeOperation.Transpose, b );

			// Solve for x.
			this.UpperTriangularFactor.Solve( b, true );

			return b;
		}

		/// <summary>
		/// Solves a system of linear equations, with the transpose of the <see cref="Matrix"/>
		/// passed to the constructor as the left hand side and <paramref name="rightHandSide"/>
		/// as the right hand side.
		/// </summary>
		/// <param name="rightHandSide">A <see cref="GeneralMatrix"/> that is the right hand side
		/// of the system of equations.</param>
		/// <param name="overwrite">
		/// <see langword="true"/> to allow the algorithm to overwrite the data in the matrix
		/// to conserve memory; otherwise, <see langword="false"/>. The default value
		/// is <see langword="false"/>.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="rightHandSide"/> is <see langword="null"/>.
		/// </exception>
		/// <exception cref="NotSquareException">
		/// The <see cref="Matrix"/> passed to the constructor is not square.
		/// </exception>
		/// <exception cref="RowMismatchException">
		/// <para>
		/// <paramref name="rightHandSide"/> has fewer rows than the <see cref="Matrix"/> with which
		/// this decomposition was constructed.
		/// </para>
		/// </exception>
		/// <filterpriority>1</filterpriority>
		[System.Diagnostics.CodeAnalysis.SuppressMessage( "Microsoft.Design", "CA1062" )]
		public override GeneralMatrix SolveTranspose( GeneralMatrix rightHandSide, bool overwrite )
		{
			if ( rightHandSide == null )
			{
				ThrowException.ArgumentNull( "rightHandSide" );
			}
			if ( BaseMatrix.rowCount != BaseMatrix.columnCount )
			{
				throw Matrix.NotSquareException();
			}
			if ( BaseMatrix.rowCount != rightHandSide.rowCount )
			{
				throw Matrix.RowMismatchException( "rightHandSide" );
			}
			Decompose();

			// Copy to new storage to not overwrite rightHandSide value.
			GeneralMatrix b = rightHandSide;
			if ( !overwrite )
			{
				b = rightHandSide.ToGeneralMatrix();
			}

			// Solve for x.
			this.UpperTriangularFactor.SolveTranspose( b, true );

			// Multiply right hand side with orthogonal factor.
			ApplyQ( TransposeOperation.None, b );

			return b;
		}

		/// <summary>
		/// Solves a system of linear equations, with the transpose of the <see cref="Matrix"/>
		/// passed to the constructor as the left hand side and <paramref name="rightHandSide"/>
		/// as the right hand side.
		/// </summary>
		/// <param name="rightHandSide">A <see cref="Vector"/> that is the right hand side
		/// of the system of equations.</param>
		/// <param name="overwrite">
		/// <see langword="true"/> to allow the algorithm to overwrite the data in the matrix
		/// to conserve memory; otherwise, <see langword="false"/>. The default value
		/// is <see langword="false"/>.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="rightHandSide"/> is <see langword="null"/>.
		/// </exception>
		/// <exception cref="NotSquareException">
		/// The <see cref="Matrix"/> passed to the constructor is not square.
		/// </exception>
		/// <exception cref="DimensionMismatchException">
		/// <para>
		/// <paramref name="rightHandSide"/> has fewer rows than the <see cref="Matrix"/> with which
		/// this decomposition was constructed.
		/// </para>
		/// </exception>
		/// <filterpriority>1</filterpriority>
		[System.Diagnostics.CodeAnalysis.SuppressMessage( "Microsoft.Design", "CA1062" )]
		public override GeneralVector SolveTranspose( GeneralVector rightHandSide, bool overwrite )
		{
			if ( rightHandSide == null )
			{
				ThrowException.ArgumentNull( "rightHandSide" );
			}
			if ( BaseMatrix.rowCount != BaseMatrix.columnCount )
			{
				throw Matrix.NotSquareException();
			}
			if ( BaseMatrix.rowCount != rightHandSide.Length )
			{
				throw new DimensionMismatchException( DimensionType.Length, "rightHandSide", DimensionType.Row );
			}

			Decompose();

			// Copy to new storage to not overwrite rightHandSide value.
			GeneralVector b = rightHandSide;
			if ( !overwrite )
			{
				b = (GeneralVector)rightHandSide.Clone();
			}

			// Solve for x.
			this.UpperTriangularFactor.SolveTranspose( b, true );

			// Multiply right hand side with orthogonal factor.
			ApplyQ( TransposeOperation.None, b );

			return b;
		}
		#endregion

		#region Matrix Functions

		/// <summary>
		/// Returns the determinant of the matrix.
		/// </summary>
		/// <returns>
		/// A <see cref="Double"/> value that is the determinant of the matrix.
		/// </returns>
		/// <exception cref="NotSquareException">
		/// The matrix is not square.
		/// </exception>
		public override double GetDeterminant()
		{
			if ( BaseMatrix.rowCount != BaseMatrix.columnCount )
			{
				throw Matrix.NotSquareException();
			}
			Decompose();
			// The determinant is the product of R's diagonal, times the sign of det(Q).
			GeneralVector diagonalElements = (GeneralVector)qr.GetDiagonal( 0 );
			double product = 1.0;

			for ( int i = 0; i < diagonalElements.Length; i++ )
			{
				product *= diagonalElements[i];
			}

			// Each reflection with a nonzero scalar has determinant -1; one with a zero scalar is
			// the identity. The sign flips when the count of nonzero scalars is odd.
			int reflections = 0;
			for ( int i = 0; i < tau.Length; i++ )
			{
				if ( tau[i] != 0.0 )
				{
					reflections++;
				}
			}
			if ( ( reflections & 1 ) == 1 )
			{
				return -product;
			}

			return product;
		}

		/// <summary>
		/// Finds the inverse of a <see cref="Matrix"/>.
		/// </summary>
		/// <remarks>
		/// The inverse of a matrix A is a matrix that for which A * A<sup>-1</sup> equals the
		/// identity matrix I. Another way of writing the same relationship is
		/// A<sup>-1</sup> * A = I.
		/// </remarks>
		/// <returns>
		/// The inverse of the <see cref="Matrix"/> with which the instance was
		/// constructed.
		/// </returns>
		public override Matrix GetInverse()
		{
			if ( BaseMatrix.rowCount != BaseMatrix.columnCount )
			{
				throw Matrix.NotSquareException();
			}
			// Solving against the identity gives the inverse column by column; overwrite is true
			// because that identity is a temporary.
			return Solve( GeneralMatrix.GetIdentity( BaseMatrix.rowCount ), true );
		}

		/// <summary>
		/// Estimates the condition number of the matrix.
		/// </summary>
		/// <remarks>
		/// The condition number can be used to evaluate the sensitivity of the
		/// solution of a system to perturbations in the input data and to
		/// roundoff errors in the solution process.
		/// </remarks>
		/// <returns>
		/// The estimated condition number is returned as <see cref="Double"/>,
		/// or <see cref="Double.PositiveInfinity"/> if the matrix is exactly singular.
		/// </returns>
		public override double EstimateConditionNumber()
		{
			return UpperTriangularFactor.EstimateConditionNumber();
		}

		/// <summary>
		/// Returns the effective numerical rank of a rectangular matrix.
		/// </summary>
		/// <param name="tolerance">
		/// The input tolerance.
		/// </param>
		/// <remarks>
		/// <para>
		/// The numerical rank is the number of diagonal elements of the upper-triangular factor
		/// whose absolute value is larger than <paramref name="tolerance"/>.
		/// </para>
		/// <para>
		/// If <paramref name="tolerance"/> is a negative number, a default tolerance is
		/// used in the calculation, given by
		/// max (rows, columns) * (1-norm of R) * 2.2E-16
		/// </para>
		/// </remarks>
		/// <returns>
		/// The numerical rank of the matrix supplied to the constructor at the time
		/// the decomposition is performed.
		/// </returns>
		public override int Rank( double tolerance )
		{
			Decompose();

			// A negative tolerance asks for the default. For a 3 by 5 matrix with a 1-norm of R of
			// 10 it is 5 * 10 * 2.2e-16, about 1.1e-14.
			if ( tolerance < 0 )
			{
				tolerance = 2.2250738585072014e-16 * Math.Max( BaseMatrix.rowCount, BaseMatrix.columnCount ) * UpperTriangularFactor.OneNorm();
			}

			Vector diagonalElements = qr.GetDiagonal( 0 );
			int rank = 0;
			for ( int i = 0; i < diagonalElements.Length; i++ )
			{
				if ( Math.Abs( diagonalElements[i] ) > tolerance )
				{
					rank++;
				}
			}
			return rank;
		}

		#endregion

		#region ILeastSquaresSolver Member

		/// <summary>
		/// Solves a least-squares problem.
		/// </summary>
		/// <param name="rightHandSide">The right hand side of the least squares problem.</param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="rightHandSide"/> is <see langword="null"/>.
		/// </exception>
		/// <exception cref="DimensionMismatchException">
		/// <paramref name="rightHandSide"/> is not of the same length as the number of rows of the matrix.
		/// </exception>
		/// <returns>A vector solving the least squares problem.</returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage( "Microsoft.Design", "CA1062" )]
		public GeneralVector LeastSquaresSolve( Vector rightHandSide )
		{
			if ( rightHandSide == null )
			{
				ThrowException.ArgumentNull( "rightHandSide" );
			}
			if ( rightHandSide.Length != BaseMatrix.rowCount )
			{
				throw new DimensionMismatchException( DimensionType.Length, "rightHandSide", DimensionType.Row );
			}
			// ToGeneralVector produces the vector that is worked on, so overwrite is passed as
			// true.
			return LeastSquaresSolve( rightHandSide.ToGeneralVector(), true );
		}

		/// <summary>
		/// Solves a least-squares problem.
		/// </summary>
		/// <param name="rightHandSide">The right hand side of the least squares problem.</param>
		/// <param name="overwrite">
		/// <see langword="true"/> to allow the algorithm to overwrite the data in
		/// <paramref name="rightHandSide"/> to conserve memory; otherwise,
		/// <see langword="false"/>.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="rightHandSide"/> is <see langword="null"/>.
		/// </exception>
		/// <exception cref="DimensionMismatchException">
		/// <paramref name="rightHandSide"/> is not of the same length as the number of rows of the matrix.
		/// </exception>
		/// <returns>A vector solving the least squares problem.</returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage( "Microsoft.Design", "CA1062" )]
		public GeneralVector LeastSquaresSolve( GeneralVector rightHandSide, bool overwrite )
		{
			if ( rightHandSide == null )
			{
				ThrowException.ArgumentNull( "rightHandSide" );
			}

			if ( rightHandSide.Length != BaseMatrix.rowCount )
			{
				throw new DimensionMismatchException( DimensionType.Length, "rightHandSide", DimensionType.Row );
			}

			Decompose();

			// Copy to new storage to not overwrite rightHandSide value.
			GeneralVector b = rightHandSide;
			if ( !overwrite )
			{
				// The result is built in b, so without overwrite a clone keeps the caller's vector
				// unchanged.
				b = (GeneralVector)rightHandSide.Clone();
			}

			// Multiply right hand side with transpose of orthogonal factor.
			ApplyQ( TransposeOperation.Transpose, b );

			// Solve for x.
			GeneralVector x = b.GetSubvector( 0, qr.columnCount - 1 ).ToGeneralVector();
			this.TrimmedUpperTriangularFactor.Solve( x, true );

			return x;
		}

		#endregion
	}
}
