/*
 * Four standalone routines of the partial class HY, each working on complex double matrices in
 * Array2D column storage. The first applies a sequence of real plane rotations to rows or columns.
 * The second returns a norm of a triangular band matrix. The third estimates a reciprocal
 * condition number from LU factors, and the fourth produces such factors by unblocked elimination
 * with row pivoting. The LU routine leaves multipliers below the diagonal and the upper factor on
 * and above it, which is the layout the estimator reads as a unit lower and a non-unit upper
 * triangle. Each routine checks its sizes first and hands any failure to ManagedLapack.EG with a
 * routine name and a positive number.
 */
using System;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.Generic;

namespace Extreme
{
	internal partial class HY
	{
		/// <summary>
		/// Applies real plane rotations (cosines[k], sines[k]) to the matrix, on rows when side is
		/// Left and on columns when it is Right. pivot picks the two lines each rotation mixes: 'V'
		/// mixes neighbours k and k+1, 'T' mixes the first line with line k+1, and 'B' mixes line k
		/// with the last line. direction 'F' applies rotation 0 first and 'B' applies the last one
		/// first. The order matters because successive rotations share lines.
		/// </summary>
		public static void O(MatrixOperationSide side, char pivot, char direction, int rowCount, int columnCount, Array1D<double> cosines, Array1D<double> sines, Array2D<Complex<double>> matrix)
		{
			int i = 0;
			int info = 0;
			int j = 0;
			double cosine = 0d;
			double sine = 0d;
			Complex<double> temp = Complex<double>.Zero;
			int leadingDimension = matrix.LeadingDimension;
			info = 0;
			// Checks run in argument order, so only the first failure is reported. The numbers
			// passed to EG are 1 to 5 and 9, and they are not negated.
			if (side != MatrixOperationSide.Left && side != MatrixOperationSide.Right)
			{
				info = 1;
			}
			else if (pivot != 'V' && pivot != 'T' && pivot != 'B')
			{
				info = 2;
			}
			else if (direction != 'F' && direction != 'B')
			{
				info = 3;
			}
			else if (rowCount < 0)
			{
				info = 4;
			}
			else if (columnCount < 0)
			{
				info = 5;
			}
			else if (leadingDimension < global::System.Math.Max(1, rowCount))
			{
				info = 9;
			}
			if (info != 0)
			{
				Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.EG("ZLASR ", info);
				return;
			}
			// An empty matrix has nothing to rotate, so cosines and sines are never read.
			if (rowCount == 0 || columnCount == 0)
			{
				return;
			}
			if (side == MatrixOperationSide.Left)
			{
				if (pivot == 'V')
				{
					if (direction == 'F')
					{
						j = 0;
						while (j <= rowCount - 2)
						{
							ArraySlice<Complex<double>> row = matrix.Row(j);
							cosine = cosines[j];
							sine = sines[j];
							// A pair with cosine 1 and sine 0 is the identity and is skipped. Any
							// other pair, including cosine -1, is applied.
							if (cosine != 1d || sine != 0d)
							{
								i = 0;
								while (i < columnCount)
								{
									// temp keeps the old value from row j+1 so that the second
									// assignment still uses it. With c=0, s=1, a in row j and b in
									// row j+1, row j+1 becomes -a and row j becomes b: a swap with
									// one sign flipped.
									temp = matrix[j + 1, i];
									matrix[j + 1, i] = ComplexDoubleOperations.Subtract(ComplexDoubleOperations.Multiply((Complex<double>)cosine, temp), ComplexDoubleOperations.Multiply((Complex<double>)sine, row[i]));
									row[i] = ComplexDoubleOperations.Add(ComplexDoubleOperations.Multiply((Complex<double>)sine, temp), ComplexDoubleOperations.Multiply((Complex<double>)cosine, row[i]));
									i++;
								}
							}
							j++;
						}
						return;
					}
					if (direction == 'B')
					{
						// This is the same update as the forward loop, but it starts from the
						// bottom pair with rotation rowCount-2.
						j = rowCount - 2;
						while (j >= 0)
						{
							ArraySlice<Complex<double>> row = matrix.Row(j);
							cosine = cosines[j];
							sine = sines[j];
							if (cosine != 1d || sine != 0d)
							{
								i = 0;
								while (i < columnCount)
								{
									temp = matrix[j + 1, i];
									matrix[j + 1, i] = ComplexDoubleOperations.Subtract(ComplexDoubleOperations.Multiply((Complex<double>)cosine, temp), ComplexDoubleOperations.Multiply((Complex<double>)sine, row[i]));
									row[i] = ComplexDoubleOperations.Add(ComplexDoubleOperations.Multiply((Complex<double>)sine, temp), ComplexDoubleOperations.Multiply((Complex<double>)cosine, row[i]));
									i++;
								}
							}
							j--;
						}
						return;
					}
				}
				else if (pivot == 'T')
				{
					if (direction == 'F')
					{
						// With 'T', rotation j-1 pairs row j with row 0. Every rotation rewrites
						// row 0, so row 0 carries the accumulated result through the loop.
						j = 1;
						while (j < rowCount)
						{
							ArraySlice<Complex<double>> row = matrix.Row(j);
							cosine = cosines[j - 1];
							sine = sines[j - 1];
							if (cosine != 1d || sine != 0d)
							{
								i = 0;
								while (i < columnCount)
								{
									// Row j becomes c*row_j - s*row_0 and row 0 becomes s*row_j +
									// c*row_0, both computed from the values held before this
									// step.
									temp = row[i];
									row[i] = ComplexDoubleOperations.Subtract(ComplexDoubleOperations.Multiply((Complex<double>)cosine, temp), ComplexDoubleOperations.Multiply((Complex<double>)sine, matrix[0, i]));
									matrix[0, i] = ComplexDoubleOperations.Add(ComplexDoubleOperations.Multiply((Complex<double>)sine, temp), ComplexDoubleOperations.Multiply((Complex<double>)cosine, matrix[0, i]));
									i++;
								}
							}
							j++;
						}
						return;
					}
					if (direction == 'B')
					{
						j = rowCount - 1;
						while (j >= 1)
						{
							ArraySlice<Complex<double>> row = matrix.Row(j);
							cosine = cosines[j - 1];
							sine = sines[j - 1];
							if (cosine != 1d || sine != 0d)
							{
								i = 0;
								while (i < columnCount)
								{
									temp = row[i];
									row[i] = ComplexDoubleOperations.Subtract(ComplexDoubleOperations.Multiply((Complex<double>)cosine, temp), ComplexDoubleOperations.Multiply((Complex<double>)sine, matrix[0, i]));
									matrix[0, i] = ComplexDoubleOperations.Add(ComplexDoubleOperations.Multiply((Complex<double>)sine, temp), ComplexDoubleOperations.Multiply((Complex<double>)cosine, matrix[0, i]));
									i++;
								}
							}
							j--;
						}
						return;
					}
				}
				else if (pivot == 'B')
				{
					if (direction == 'F')
					{
						// With 'B', rotation j pairs row j with the last row, and every rotation
						// rewrites the last row. The signs here are the reverse of 'T': row j gets
						// s*last + c*row_j.
						j = 0;
						while (j <= rowCount - 2)
						{
							ArraySlice<Complex<double>> row = matrix.Row(j);
							cosine = cosines[j];
							sine = sines[j];
							if (cosine != 1d || sine != 0d)
							{
								i = 0;
								while (i < columnCount)
								{
									temp = row[i];
									row[i] = ComplexDoubleOperations.Add(ComplexDoubleOperations.Multiply((Complex<double>)sine, matrix[rowCount - 1, i]), ComplexDoubleOperations.Multiply((Complex<double>)cosine, temp));
									matrix[rowCount - 1, i] = ComplexDoubleOperations.Subtract(ComplexDoubleOperations.Multiply((Complex<double>)cosine, matrix[rowCount - 1, i]), ComplexDoubleOperations.Multiply((Complex<double>)sine, temp));
									i++;
								}
							}
							j++;
						}
						return;
					}
					if (direction == 'B')
					{
						j = rowCount - 2;
						while (j >= 0)
						{
							ArraySlice<Complex<double>> row = matrix.Row(j);
							cosine = cosines[j];
							sine = sines[j];
							if (cosine != 1d || sine != 0d)
							{
								i = 0;
								while (i < columnCount)
								{
									temp = row[i];
									row[i] = ComplexDoubleOperations.Add(ComplexDoubleOperations.Multiply((Complex<double>)sine, matrix[rowCount - 1, i]), ComplexDoubleOperations.Multiply((Complex<double>)cosine, temp));
									matrix[rowCount - 1, i] = ComplexDoubleOperations.Subtract(ComplexDoubleOperations.Multiply((Complex<double>)cosine, matrix[rowCount - 1, i]), ComplexDoubleOperations.Multiply((Complex<double>)sine, temp));
									i++;
								}
							}
							j--;
						}
						return;
					}
				}
			}
			else if (side == MatrixOperationSide.Right)
			{
				// The column branches mirror the row branches. In them, cosines and sines are read
				// at indices 0 to columnCount-2, where the row branches read 0 to rowCount-2.
				if (pivot == 'V')
				{
					if (direction == 'F')
					{
						j = 0;
						while (j <= columnCount - 2)
						{
							Array1D<Complex<double>> column = matrix.Column(j);
							cosine = cosines[j];
							sine = sines[j];
							if (cosine != 1d || sine != 0d)
							{
								i = 0;
								while (i < rowCount)
								{
									// Old column j+1 is saved in temp before either column is
									// written, as in the row case.
									temp = matrix[i, j + 1];
									matrix[i, j + 1] = ComplexDoubleOperations.Subtract(ComplexDoubleOperations.Multiply((Complex<double>)cosine, temp), ComplexDoubleOperations.Multiply((Complex<double>)sine, column[i]));
									column[i] = ComplexDoubleOperations.Add(ComplexDoubleOperations.Multiply((Complex<double>)sine, temp), ComplexDoubleOperations.Multiply((Complex<double>)cosine, column[i]));
									i++;
								}
							}
							j++;
						}
						return;
					}
					if (direction == 'B')
					{
						j = columnCount - 2;
						while (j >= 0)
						{
							Array1D<Complex<double>> column = matrix.Column(j);
							cosine = cosines[j];
							sine = sines[j];
							if (cosine != 1d || sine != 0d)
							{
								i = 0;
								while (i < rowCount)
								{
									temp = matrix[i, j + 1];
									matrix[i, j + 1] = ComplexDoubleOperations.Subtract(ComplexDoubleOperations.Multiply((Complex<double>)cosine, temp), ComplexDoubleOperations.Multiply((Complex<double>)sine, column[i]));
									column[i] = ComplexDoubleOperations.Add(ComplexDoubleOperations.Multiply((Complex<double>)sine, temp), ComplexDoubleOperations.Multiply((Complex<double>)cosine, column[i]));
									i++;
								}
							}
							j--;
						}
						return;
					}
				}
				else if (pivot == 'T')
				{
					if (direction == 'F')
					{
						j = 1;
						while (j < columnCount)
						{
							// Rotation j-1 mixes column j with column 0, and column 0 takes part
							// in every rotation.
							Array1D<Complex<double>> column = matrix.Column(j);
							cosine = cosines[j - 1];
							sine = sines[j - 1];
							if (cosine != 1d || sine != 0d)
							{
								i = 0;
								while (i < rowCount)
								{
									temp = column[i];
									column[i] = ComplexDoubleOperations.Subtract(ComplexDoubleOperations.Multiply((Complex<double>)cosine, temp), ComplexDoubleOperations.Multiply((Complex<double>)sine, matrix[i, 0]));
									matrix[i, 0] = ComplexDoubleOperations.Add(ComplexDoubleOperations.Multiply((Complex<double>)sine, temp), ComplexDoubleOperations.Multiply((Complex<double>)cosine, matrix[i, 0]));
									i++;
								}
							}
							j++;
						}
						return;
					}
					if (direction == 'B')
					{
						j = columnCount - 1;
						while (j >= 1)
						{
							Array1D<Complex<double>> column = matrix.Column(j);
							cosine = cosines[j - 1];
							sine = sines[j - 1];
							if (cosine != 1d || sine != 0d)
							{
								i = 0;
								while (i < rowCount)
								{
									temp = column[i];
									column[i] = ComplexDoubleOperations.Subtract(ComplexDoubleOperations.Multiply((Complex<double>)cosine, temp), ComplexDoubleOperations.Multiply((Complex<double>)sine, matrix[i, 0]));
									matrix[i, 0] = ComplexDoubleOperations.Add(ComplexDoubleOperations.Multiply((Complex<double>)sine, temp), ComplexDoubleOperations.Multiply((Complex<double>)cosine, matrix[i, 0]));
									i++;
								}
							}
							j--;
						}
						return;
					}
				}
				else if (pivot == 'B')
				{
					if (direction == 'F')
					{
						j = 0;
						while (j <= columnCount - 2)
						{
							// Rotation j mixes column j with the last column, using the same sign
							// pattern as the row 'B' case.
							Array1D<Complex<double>> column = matrix.Column(j);
							cosine = cosines[j];
							sine = sines[j];
							if (cosine != 1d || sine != 0d)
							{
								i = 0;
								while (i < rowCount)
								{
									temp = column[i];
									column[i] = ComplexDoubleOperations.Add(ComplexDoubleOperations.Multiply((Complex<double>)sine, matrix[i, columnCount - 1]), ComplexDoubleOperations.Multiply((Complex<double>)cosine, temp));
									matrix[i, columnCount - 1] = ComplexDoubleOperations.Subtract(ComplexDoubleOperations.Multiply((Complex<double>)cosine, matrix[i, columnCount - 1]), ComplexDoubleOperations.Multiply((Complex<double>)sine, temp));
									i++;
								}
							}
							j++;
						}
						return;
					}
					if (direction == 'B')
					{
						j = columnCount - 2;
						while (j >= 0)
						{
							Array1D<Complex<double>> column = matrix.Column(j);
							cosine = cosines[j];
							sine = sines[j];
							if (cosine != 1d || sine != 0d)
							{
								i = 0;
								while (i < rowCount)
								{
									temp = column[i];
									column[i] = ComplexDoubleOperations.Add(ComplexDoubleOperations.Multiply((Complex<double>)sine, matrix[i, columnCount - 1]), ComplexDoubleOperations.Multiply((Complex<double>)cosine, temp));
									matrix[i, columnCount - 1] = ComplexDoubleOperations.Subtract(ComplexDoubleOperations.Multiply((Complex<double>)cosine, matrix[i, columnCount - 1]), ComplexDoubleOperations.Multiply((Complex<double>)sine, temp));
									i++;
								}
							}
							j--;
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns a norm of a triangular band matrix stored by columns. For Upper, entry (i,j)
		/// sits at band row bandwidth+i-j, so the diagonal is band row bandwidth. For Lower, it
		/// sits at band row i-j, so the diagonal is row 0. norm selects the largest absolute entry,
		/// the largest column sum, the largest row sum or Frobenius. Order 0, or any other norm
		/// value, gives 0. With a unit diagonal the stored diagonal is never read and is counted as
		/// 1.
		/// </summary>
		public static double V(MatrixNorm norm, MatrixTriangle triangle, MatrixDiagonal diagonal, int order, int bandwidth, Array2D<Complex<double>> band, Array1D<double> work)
		{
			bool unitDiagonal = false;
			int i = 0;
			int j = 0;
			int offset = 0;
			double scale = 0d;
			double sum = 0d;
			double value = 0d;
			if (order == 0)
			{
				value = 0d;
			}
			else if (norm == MatrixNorm.Maximum)
			{
				// For a unit diagonal the maximum starts at 1, because the implied ones are
				// entries too.
				if (diagonal == MatrixDiagonal.UnitDiagonal)
				{
					value = 1d;
					if (triangle == MatrixTriangle.Upper)
					{
						j = 0;
						while (j < order)
						{
							Array1D<Complex<double>> column = band.Column(j);
							// Max(bandwidth-j+1,1)-1 equals max(bandwidth-j,0), the first band row
							// that holds a real entry. With bandwidth 2, column 0 starts at row 2
							// (its diagonal only), column 1 at row 1, and later columns at row 0.
							// Stopping below bandwidth leaves the diagonal out.
							i = global::System.Math.Max(bandwidth - j + 1, 1) - 1;
							while (i < bandwidth)
							{
								sum = Complex<double>.Abs(column[i]);
								// value takes sum when sum is larger, and also whenever O(sum)
								// holds for it.
								if (value < sum || O(sum))
								{
									value = sum;
								}
								i++;
							}
							j++;
						}
					}
					else
					{
						j = 0;
						while (j < order)
						{
							Array1D<Complex<double>> column = band.Column(j);
							i = 1;
							// Lower columns hold at most bandwidth+1 entries, fewer near the end.
							// With order 5 and bandwidth 2, column 3 reaches band row 1 and column
							// 4 only row 0. Starting at 1 skips the diagonal.
							while (i < global::System.Math.Min(order - j, bandwidth + 1))
							{
								sum = Complex<double>.Abs(column[i]);
								if (value < sum || O(sum))
								{
									value = sum;
								}
								i++;
							}
							j++;
						}
					}
				}
				else
				{
					value = 0d;
					if (triangle == MatrixTriangle.Upper)
					{
						j = 0;
						while (j < order)
						{
							Array1D<Complex<double>> column = band.Column(j);
							i = global::System.Math.Max(bandwidth - j + 1, 1) - 1;
							while (i <= bandwidth)
							{
								sum = Complex<double>.Abs(column[i]);
								if (value < sum || O(sum))
								{
									value = sum;
								}
								i++;
							}
							j++;
						}
					}
					else
					{
						j = 0;
						while (j < order)
						{
							Array1D<Complex<double>> column = band.Column(j);
							i = 0;
							while (i < global::System.Math.Min(order - j, bandwidth + 1))
							{
								sum = Complex<double>.Abs(column[i]);
								if (value < sum || O(sum))
								{
									value = sum;
								}
								i++;
							}
							j++;
						}
					}
				}
			}
			else if (norm == MatrixNorm.OneNorm || norm == MatrixNorm.OneNorm)
			{
				value = 0d;
				unitDiagonal = diagonal == MatrixDiagonal.UnitDiagonal;
				if (triangle == MatrixTriangle.Upper)
				{
					j = 0;
					while (j < order)
					{
						Array1D<Complex<double>> column = band.Column(j);
						if (unitDiagonal)
						{
							// The column sum starts at 1 in place of the unread unit diagonal.
							sum = 1d;
							i = global::System.Math.Max(bandwidth - j + 1, 1) - 1;
							while (i < bandwidth)
							{
								sum += Complex<double>.Abs(column[i]);
								i++;
							}
						}
						else
						{
							sum = 0d;
							i = global::System.Math.Max(bandwidth - j + 1, 1) - 1;
							while (i <= bandwidth)
							{
								sum += Complex<double>.Abs(column[i]);
								i++;
							}
						}
						if (value < sum || O(sum))
						{
							value = sum;
						}
						j++;
					}
				}
				else
				{
					j = 0;
					while (j < order)
					{
						Array1D<Complex<double>> column = band.Column(j);
						if (unitDiagonal)
						{
							sum = 1d;
							i = 1;
							while (i < global::System.Math.Min(order - j, bandwidth + 1))
							{
								sum += Complex<double>.Abs(column[i]);
								i++;
							}
						}
						else
						{
							sum = 0d;
							i = 0;
							while (i < global::System.Math.Min(order - j, bandwidth + 1))
							{
								sum += Complex<double>.Abs(column[i]);
								i++;
							}
						}
						if (value < sum || O(sum))
						{
							value = sum;
						}
						j++;
					}
				}
			}
			else if (norm == MatrixNorm.InfinityNorm)
			{
				value = 0d;
				if (triangle == MatrixTriangle.Upper)
				{
					if (diagonal == MatrixDiagonal.UnitDiagonal)
					{
						// work[i] gathers the sum of row i across all columns, and later columns
						// add onto it with +=. The value handed to JX.O beforehand is 1 for a unit
						// diagonal and 0 otherwise.
						JX.O<double>(order, 1d, work);
						j = 0;
						while (j < order)
						{
							Array1D<Complex<double>> column = band.Column(j);
							// offset = bandwidth-j makes column[offset+i] the entry (i,j). i
							// starts at max(0, j-bandwidth), the top row inside the band; for
							// example, bandwidth 1 and j 4 give rows 3 and 4. The unit branch
							// stops before the diagonal.
							offset = bandwidth - j;
							i = global::System.Math.Max(1, j - bandwidth + 1) - 1;
							while (i < j)
							{
								work[i] += Complex<double>.Abs(column[offset + i]);
								i++;
							}
							j++;
						}
					}
					else
					{
						JX.O<double>(order, 0d, work);
						j = 0;
						while (j < order)
						{
							Array1D<Complex<double>> column = band.Column(j);
							offset = bandwidth - j;
							i = global::System.Math.Max(1, j - bandwidth + 1) - 1;
							while (i <= j)
							{
								work[i] += Complex<double>.Abs(column[offset + i]);
								i++;
							}
							j++;
						}
					}
				}
				else if (diagonal == MatrixDiagonal.UnitDiagonal)
				{
					JX.O<double>(order, 1d, work);
					j = 0;
					while (j < order)
					{
						Array1D<Complex<double>> column = band.Column(j);
						// Here offset is -j, so column[offset+i] is band row i-j. i runs downward
						// from the diagonal, or from just below it for a unit diagonal, for at
						// most bandwidth rows and never past order.
						offset = 1 - j - 1;
						i = j + 1;
						while (i < global::System.Math.Min(order, j + bandwidth + 1))
						{
							work[i] += Complex<double>.Abs(column[offset + i]);
							i++;
						}
						j++;
					}
				}
				else
				{
					JX.O<double>(order, 0d, work);
					j = 0;
					while (j < order)
					{
						Array1D<Complex<double>> column = band.Column(j);
						offset = 1 - j - 1;
						i = j;
						while (i < global::System.Math.Min(order, j + bandwidth + 1))
						{
							work[i] += Complex<double>.Abs(column[offset + i]);
							i++;
						}
						j++;
					}
				}
				// The row-sum norm is the largest of the order entries gathered in work.
				i = 0;
				while (i < order)
				{
					sum = work[i];
					if (value < sum || O(sum))
					{
						value = sum;
					}
					i++;
				}
			}
			else if (norm == MatrixNorm.FrobeniusNorm || norm == MatrixNorm.FrobeniusNorm)
			{
				// scale and sum are passed by reference to each Z call and combine as
				// scale*sqrt(sum) at the end. The unit case starts at scale 1 and sum order, which
				// alone gives sqrt(order) for the implied ones. The other case starts at scale 0
				// and sum 1.
				if (triangle == MatrixTriangle.Upper)
				{
					if (diagonal == MatrixDiagonal.UnitDiagonal)
					{
						scale = 1d;
						sum = order;
						if (bandwidth > 0)
						{
							j = 1;
							while (j < order)
							{
								// Column j contributes min(j, bandwidth) entries starting at band
								// row max(bandwidth-j,0). With bandwidth 2 and j 3, these are band
								// rows 0 and 1, entries (1,3) and (2,3), stopping before the
								// diagonal. Column 0 holds only its diagonal, so j starts at 1.
								Z(global::System.Math.Min(j, bandwidth), (ArraySlice<Complex<double>>)band.ColumnFrom(global::System.Math.Max(bandwidth - j + 1, 1) - 1, j), ref scale, ref sum);
								j++;
							}
						}
					}
					else
					{
						scale = 0d;
						sum = 1d;
						j = 0;
						while (j < order)
						{
							Z(global::System.Math.Min(j + 1, bandwidth + 1), (ArraySlice<Complex<double>>)band.ColumnFrom(global::System.Math.Max(bandwidth - j + 1, 1) - 1, j), ref scale, ref sum);
							j++;
						}
					}
				}
				else if (diagonal == MatrixDiagonal.UnitDiagonal)
				{
					scale = 1d;
					sum = order;
					if (bandwidth > 0)
					{
						j = 0;
						while (j <= order - 2)
						{
							// In the unit lower case entries start at band row 1, just below the
							// diagonal. The last column holds only its diagonal and is skipped.
							Z(global::System.Math.Min(order - j - 1, bandwidth), (ArraySlice<Complex<double>>)band.ColumnFrom(1, j), ref scale, ref sum);
							j++;
						}
					}
				}
				else
				{
					scale = 0d;
					sum = 1d;
					j = 0;
					while (j < order)
					{
						Z(global::System.Math.Min(order - j, bandwidth + 1), (ArraySlice<Complex<double>>)band.Column(j), ref scale, ref sum);
						j++;
					}
				}
				value = scale * global::System.Math.Sqrt(sum);
			}
			return value;
		}

		/// <summary>
		/// Estimates the reciprocal condition number from LU factors: below the diagonal is read as
		/// a unit lower triangle and the rest as an upper triangle. anorm is the matching one- or
		/// infinity-norm of the original matrix. The result is rcond = 1/(estimate*anorm). rcond
		/// stays 0 on bad arguments, when anorm is 0, or when the scale check inside the loop
		/// fails.
		/// </summary>
		public static void O(MatrixNorm norm, int order, Array2D<Complex<double>> factors, double anorm, out double rcond, Array1D<Complex<double>> work, Array1D<double> rwork, out int info)
		{
			rcond = 0d;
			info = 0;
			bool oneNorm = false;
			MatrixNorm normIn = MatrixNorm.OneNorm;
			int index = 0;
			int kase = 0;
			int kase1 = 0;
			double estimate = 0d;
			double scale = 0d;
			double lowerScale = 0d;
			double smallNumber = 0d;
			double upperScale = 0d;
			Array1D<int> state = new Array1D<int>(3);
			int leadingDimension = factors.LeadingDimension;
			// The delegate is built on first use and kept in bw.dla, so later calls reuse it.
			Func<Complex<double>, double> cached = bw.dla;
			if (cached == null)
			{
				cached = new Func<Complex<double>, double>(bw.dki.OB);
				bw.dla = cached;
			}
			Func<Complex<double>, double> absoluteValue = cached;
			info = 0;
			oneNorm = (norm == MatrixNorm.OneNorm || norm == MatrixNorm.OneNorm);
			// Failures are held as negatives and passed to EG as 1, 2, 4 or 5.
			if (!oneNorm && norm != MatrixNorm.InfinityNorm)
			{
				info = -1;
			}
			else if (order < 0)
			{
				info = -2;
			}
			else if (leadingDimension < global::System.Math.Max(1, order))
			{
				info = -4;
			}
			else if (anorm < 0d)
			{
				info = -5;
			}
			if (info != 0)
			{
				Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.EG("ZGECON", -info);
			}
			else
			{
				rcond = 0d;
				if (order == 0)
				{
					// An empty matrix is given rcond 1.
					rcond = 1d;
				}
				else
				{
					// When anorm is 0 the estimate is skipped and rcond stays 0.
					if (!(anorm == 0d))
					{
						smallNumber = O('S');
						estimate = 0d;
						normIn = MatrixNorm.OneNorm;
						// kase1 names the kase value that asks for solves with the matrix itself:
						// 1 for the one-norm and 2 for the infinity-norm. The other value asks for
						// solves with the conjugate transpose.
						if (oneNorm)
						{
							kase1 = 1;
						}
						else
						{
							kase1 = 2;
						}
						kase = 0;
						while (true)
						{
							// Each pass hands O the first order entries of work, the part of work
							// from order on, estimate, kase and state. state is allocated once
							// before the loop and reused in every pass. kase 0 ends the loop with
							// the final estimate.
							O(order, work.From(order), work, ref estimate, ref kase, state);
							if (kase == 0)
							{
								break;
							}
							if (kase == kase1)
							{
								// The matrix solve runs lower then upper, while the
								// conjugate-transpose solve runs upper then lower, because
								// transposing reverses the factor order. The lower solve uses
								// rwork, the upper uses rwork from order on, and each call
								// reassigns info.
								O(MatrixTriangle.Lower, TransposeOperation.None, MatrixDiagonal.UnitDiagonal, normIn, order, factors, work, out lowerScale, rwork, out info);
								O(MatrixTriangle.Upper, TransposeOperation.None, MatrixDiagonal.NonUnitDiagonal, normIn, order, factors, work, out upperScale, rwork.From(order), out info);
							}
							else
							{
								O(MatrixTriangle.Upper, TransposeOperation.ConjugateTranspose, MatrixDiagonal.NonUnitDiagonal, normIn, order, factors, work, out upperScale, rwork.From(order), out info);
								O(MatrixTriangle.Lower, TransposeOperation.ConjugateTranspose, MatrixDiagonal.UnitDiagonal, normIn, order, factors, work, out lowerScale, rwork, out info);
							}
							// If the two scales multiply to anything other than 1, scale is
							// compared with the largest entry of work times smallNumber. A zero or
							// smaller scale returns at once with rcond 0; otherwise work is passed
							// to O along with scale.
							scale = lowerScale * upperScale;
							normIn = MatrixNorm.OneNorm;
							if (scale != 1d)
							{
								index = Extreme.Mathematics.LinearAlgebra.Implementation.LinearAlgebraOperations.AbsoluteMaxIndex<Complex<double>>(order, work.O);
								if (scale < absoluteValue(work[index]) * smallNumber || scale == 0d)
								{
									return;
								}
								O(order, scale, (ArraySlice<Complex<double>>)work);
							}
						}
						if (estimate != 0d)
						{
							// For example, estimate 50 and anorm 4 give rcond 1/50/4 = 0.005. A
							// zero estimate leaves rcond at 0.
							rcond = 1d / estimate / anorm;
						}
					}
				}
			}
		}

		/// <summary>
		/// Factors the matrix in place one column at a time, using Gaussian elimination with row
		/// pivoting. U ends up on and above the diagonal and multipliers below it, with a unit
		/// diagonal implied. pivots[j] holds the 1-based row swapped with row j. info becomes j+1
		/// for the first column whose pivot is exactly zero, and elimination still carries on past
		/// that column.
		/// </summary>
		public static void O(int rowCount, int columnCount, Array2D<Complex<double>> matrix, Array1D<int> pivots, out int info)
		{
			info = 0;
			Extreme.Mathematics.LinearAlgebra.Implementation.LinearAlgebraOperations<double> operations = CoreImplementations<double>.FullLinearAlgebra;
			double smallNumber = 0d;
			int i = 0;
			int j = 0;
			int pivot = 0;
			int leadingDimension = matrix.LeadingDimension;
			info = 0;
			if (rowCount < 0)
			{
				info = -1;
			}
			else if (columnCount < 0)
			{
				info = -2;
			}
			else if (leadingDimension < global::System.Math.Max(1, rowCount))
			{
				info = -4;
			}
			// Bad sizes go to EG as 1, 2 or 4. An empty matrix returns with info 0 and pivots
			// unchanged.
			if (info != 0)
			{
				Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.EG("ZGETF2", -info);
			}
			else if (rowCount != 0 && columnCount != 0)
			{
				smallNumber = O('S');
				j = 0;
				while (j < global::System.Math.Min(rowCount, columnCount))
				{
					Array1D<Complex<double>> column = matrix.Column(j);
					// AbsoluteMaxIndex counts from row j, so j is added to it, and pivots stores
					// the result plus 1. For example, in column 2 with the largest magnitude at
					// relative index 1, pivot is 3 and pivots[2] is 4.
					pivot = j + operations.AbsoluteMaxIndex(rowCount - j, (ArraySlice<Complex<double>>)matrix.ColumnFrom(j, j));
					pivots[j] = pivot + 1;
					if (matrix[pivot, j] != Complex<double>.Zero)
					{
						if (pivot != j)
						{
							// Whole rows are swapped, including multipliers already stored in
							// earlier columns, so the lower part stays in the same permuted row
							// order as U.
							operations.Swap(columnCount, matrix.Row(j), matrix.Row(pivot));
						}
						if (j + 1 < rowCount)
						{
							// The reciprocal is formed only when the pivot's magnitude is at least
							// smallNumber. Otherwise each entry below the pivot is divided by it
							// one at a time.
							if (Complex<double>.Abs(matrix[j, j]) >= smallNumber)
							{
								operations.MultiplyInPlace(rowCount - j - 1, ComplexDoubleOperations.Divide(Complex<double>.One, matrix[j, j]), (ArraySlice<Complex<double>>)matrix.ColumnFrom(j + 1, j));
							}
							else
							{
								i = 0;
								while (i <= rowCount - j - 2)
								{
									column[j + i + 1] /= column[j];
									i++;
								}
							}
						}
					}
					else if (info == 0)
					{
						// Only the first zero pivot is recorded. That column gets no swap and no
						// scaling.
						info = j + 1;
					}
					// The block from (j+1, j+1) onward loses the outer product of column j's
					// multipliers and the rest of row j. For a 3 by 3 matrix, j 0 updates a 2 by 2
					// block, j 1 a 1 by 1 block, and j 2 nothing.
					if (j + 1 < global::System.Math.Min(rowCount, columnCount))
					{
						operations.RankUpdate(rowCount - j - 1, columnCount - j - 1, -Complex<double>.One, (ArraySlice<Complex<double>>)matrix.ColumnFrom(j + 1, j), matrix.RowFrom(j, j + 1), matrix.From(j + 1, j + 1));
					}
					j++;
				}
			}
		}
	}
}
