/*
 * Translates matrix enums into the single-character option codes passed to native routines, picks
 * the row or column count that a transpose option selects, and adds Pin extension methods for
 * arrays and array wrappers. Every translator throws ArgumentOutOfRangeException for a value it
 * has no case for. Each Pin overload pins the entire backing Values array, so callers pass the
 * slice offset to native code separately.
 */
using System;
using Extreme.Mathematics;
using Extreme.Collections;

namespace Extreme
{
	internal static class NativeHelpers
	{
		/// <summary>
		/// Untransposed and conjugated operations keep the row count, while transposing ones take
		/// the column count: a 3 by 5 matrix with Transpose gives 5.
		/// </summary>
		internal static int GetContractedDimension(TransposeOperation operation, int rowCount, int columnCount)
		{
			switch (operation)
			{
				case TransposeOperation.None:
				case TransposeOperation.Conjugate:
					return rowCount;
				case TransposeOperation.Transpose:
				case TransposeOperation.ConjugateTranspose:
				  return columnCount;
				default:
					throw new ArgumentOutOfRangeException("operation");
			}
		}

		public static char GetCharacter(MatrixNorm norm)
		{
			switch (norm)
			{
				case MatrixNorm.Frobenius:
					return 'F';
				case MatrixNorm.OneNorm:
					return 'O';
				case MatrixNorm.InfinityNorm:
					return 'I';
				case MatrixNorm.Maximum:
					return 'M';
				default:
					throw new ArgumentOutOfRangeException("norm");
			}
		}

		public static char GetCharacter(TransposeOperation operation)
		{
			switch (operation)
			{
				case TransposeOperation.None:
					return 'N';
				case TransposeOperation.Transpose:
					return 'T';
				case TransposeOperation.ConjugateTranspose:
					return 'C';
				case TransposeOperation.Conjugate:
					// Conjugate without transpose gets its own code 'R', distinct from 'C' for the
					// conjugate transpose.
					return 'R';
				default:
					throw new ArgumentOutOfRangeException("operation");
			}
		}

		public static char GetCharacter(MatrixTriangle triangle)
		{
			switch (triangle)
			{
				case MatrixTriangle.Lower:
					return 'L';
				case MatrixTriangle.Upper:
					return 'U';
				case MatrixTriangle.Both:
					return 'B';
				default:
					throw new ArgumentOutOfRangeException("triangle");
			}
		}

		public static char GetCharacter(MatrixDiagonal diagonal)
		{
			switch (diagonal)
			{
				case MatrixDiagonal.NonUnitDiagonal:
					return 'N';
				case MatrixDiagonal.UnitDiagonal:
				  return 'U';
				default:
					throw new ArgumentOutOfRangeException("diagonal");
			}
		}

		public static char GetCharacter(MatrixStructure structure)
		{
			switch (structure)
			{
				// Both triangular structures share the 'T' code.
				case MatrixStructure.UpperTriangular:
				case MatrixStructure.LowerTriangular:
				  return 'T';
				case MatrixStructure.Diagonal:
				  return 'D';
				case MatrixStructure.General:
					return 'G';
        case MatrixStructure.Symmetric:
          return 'S';
        case MatrixStructure.Hermitian:
          return 'H';
        default:
					throw new ArgumentOutOfRangeException("structure");
			}
		}

	  /// <summary>
	  /// Each overload returns a PinnedArray that the caller must dispose, as the using blocks in
	  /// the native wrappers do, to release the pin.
	  /// </summary>
	  public static PinnedArray Pin<T>(this T[] array)
	  {
	    return new PinnedArray(array);
	  }

	  /// <summary>
	  /// Pins slice.Values, the whole array behind the slice, regardless of its offset or stride.
	  /// </summary>
	  public static PinnedArray Pin<T>(this ArraySlice<T> slice)
	  {
	    return new PinnedArray(slice.Values);
	  }

    public static PinnedArray Pin<T>(this Array1D<T> array)
    {
      return new PinnedArray(array.Values);
    }

    public static PinnedArray Pin<T>(this Array2D<T> array)
    {
      return new PinnedArray(array.Values);
    }
	}
}
