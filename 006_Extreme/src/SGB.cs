/*
 * Rescales the constraint matrix, costs, variable bounds and slack bounds of the model held in the
 * inherited alv object, and later undoes that scaling on the model and its solution. O picks
 * row-only scaling or combined row-and-column scaling from the constructor flag. Each pass
 * measures the largest and smallest nonzero magnitude in every row or column and divides by the
 * largest. The factors and the order they were applied in are kept in fields that V reads to
 * reverse the change, so V must follow O on the same model.
 */
using System;
using System.Collections.Generic;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Implementation;
using Extreme.Collections;

namespace Extreme
{
	internal class SGB : JBB
	{
		/// <summary>
		/// Per-row divisors from the last scaling pass; V multiplies rows back by them.
		/// </summary>
		private DenseVector<double> rowScales;

		/// <summary>
		/// Per-column divisors, or null after row-only scaling, which makes V skip its column step.
		/// </summary>
		private DenseVector<double> columnScales;

		/// <summary>
		/// True when columns were scaled before rows; V undoes the two steps in the opposite order.
		/// </summary>
		private bool columnsFirst;

		private bool rowsOnly;

		/// <summary>
		/// Power-of-two rounding of the largest absolute cost after scaling; stays 1.0 when scaling
		/// returns early on an empty model.
		/// </summary>
		private double objectiveScale = 1.0;

		public SGB(FBB model, bool rowsOnly)
			: base(model)
		{
			this.rowsOnly = rowsOnly;
		}

		/// <summary>
		/// Keeps only the sign and exponent bits and clears the 52 mantissa bits; when the top
		/// mantissa bit is set (mantissa at least 1.5) the result is doubled. For 3.0 = 1.5 × 2 the
		/// mask gives 2 and the set bit doubles it to 4; 2.5 = 1.25 × 2 gives 2. Dividing and later
		/// multiplying by such factors changes only the exponent, so values come back exactly
		/// unless they overflow or underflow.
		/// </summary>
		private static double RoundToPowerOfTwo(double value)
		{
			long bits = BitConverter.DoubleToInt64Bits(value);
			if ((bits & 0x8000000000000L) != 0L)
			{
				return 2.0 * BitConverter.Int64BitsToDouble(bits & -4503599627370496L);
			}
			return BitConverter.Int64BitsToDouble(bits & -4503599627370496L);
		}

		/// <summary>
		/// Applies the scaling chosen at construction and returns this same object.
		/// </summary>
		public override JBB O()
		{
			if (rowsOnly)
			{
				ScaleRows();
			}
			else
			{
				ScaleRowsAndColumns();
			}
			return this;
		}

		private void ScaleRowsAndColumns()
		{
			int rowCount = alv.get_V();
			int columnCount = alv.get_Z();
			// An empty model is left as it is, with columnsFirst false and no scale vectors.
			if (rowCount == 0 || columnCount == 0)
			{
				return;
			}
			// Minima start at double.MaxValue and maxima at zero, so a row or column with no
			// nonzero entry keeps these values after the scan.
			DenseVector<double> rowMin = Vector.Create<double>(rowCount);
			rowMin.SetValue(double.MaxValue);
			DenseVector<double> rowMax = Vector.Create<double>(rowCount);
			DenseVector<double> columnMin = Vector.Create<double>(columnCount);
			columnMin.SetValue(double.MaxValue);
			DenseVector<double> columnMax = Vector.Create<double>(columnCount);
			using (IEnumerator<RowColumnValueTriplet<double>> enumerator = alv.constraintMatrix.NonzeroElements.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					RowColumnValueTriplet<double> element = enumerator.Current;
					double magnitude = Math.Abs(element.Value);
					// Stored zeros are skipped so they cannot pull a minimum down to zero.
					if (magnitude != 0.0)
					{
						if (magnitude < columnMin.GetValue(element.Column))
						{
							columnMin.SetValue(magnitude, element.Column);
						}
						if (magnitude > columnMax.GetValue(element.Column))
						{
							columnMax.SetValue(magnitude, element.Column);
						}
						if (magnitude < rowMin[element.Row])
						{
							rowMin[element.Row] = magnitude;
						}
						if (magnitude > rowMax[element.Row])
						{
							rowMax[element.Row] = magnitude;
						}
					}
				}
			}
			// Columns go first only if every row's max/min ratio is at least the smallest ratio
			// over the nonempty columns. With column ratios 4 and 8 the limit is 4, and a row with
			// ratio 2 switches to rows first. A row with no nonzero keeps rowMin at
			// double.MaxValue, so its ratio falls far below any limit and also selects rows first.
			columnsFirst = true;
			double minColumnRatio = double.PositiveInfinity;
			for (int i = 0; i < columnCount; i++)
			{
				// An empty column gets the neutral factor 1 and is left out of the ratio limit.
				if (columnMax.GetValue(i) == 0.0)
				{
					columnMax.SetValue(1.0, i);
				}
				else
				{
					double ratio = columnMax.GetValue(i) / columnMin.GetValue(i);
					if (ratio < minColumnRatio)
					{
						minColumnRatio = ratio;
					}
				}
			}
			for (int j = 0; j < rowCount; j++)
			{
				if (rowMax.GetValue(j) == 0.0)
				{
					rowMax.SetValue(1.0, j);
				}
				if (rowMax.GetValue(j) / rowMin[j] < minColumnRatio)
				{
					columnsFirst = false;
				}
			}
			// Both sets of first-pass maxima are rounded, but only the set applied first below is
			// used; the other is measured again on the rescaled matrix.
			for (int k = 0; k < columnCount; k++)
			{
				columnMax.SetValue(RoundToPowerOfTwo(columnMax.GetValue(k)), k);
			}
			for (int l = 0; l < rowCount; l++)
			{
				rowMax.SetValue(RoundToPowerOfTwo(rowMax.GetValue(l)), l);
			}
			DenseVector<double> lowerBounds = Vector.Create(columnCount, alv.lowerBounds, useInPlace: true, ArrayMutability.MutableStructure);
			DenseVector<double> upperBounds = Vector.Create(columnCount, alv.upperBounds, useInPlace: true, ArrayMutability.MutableStructure);
			DenseVector<double> costs = Vector.Create(columnCount, alv.cost, useInPlace: true, ArrayMutability.MutableStructure);
			// Dividing column j of the matrix by s means the variable is measured as x·s, so its
			// cost is divided by s and its bounds multiplied by s.
			if (columnsFirst)
			{
				// Row extremes are measured again on the column-scaled matrix; these recomputed
				// row maxima are applied without power-of-two rounding.
				rowMin.SetValue(double.PositiveInfinity);
				rowMax.SetValue(0.0);
				alv.constraintMatrix.UnscaleColumnsInPlace(columnMax);
				using (IEnumerator<RowColumnValueTriplet<double>> enumerator = alv.constraintMatrix.NonzeroElements.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						RowColumnValueTriplet<double> element = enumerator.Current;
						double magnitude = Math.Abs(element.Value);
						if (magnitude != 0.0)
						{
							if (magnitude < rowMin[element.Row])
							{
								rowMin[element.Row] = magnitude;
							}
							if (magnitude > rowMax[element.Row])
							{
								rowMax[element.Row] = magnitude;
							}
						}
					}
				}
				// This fresh view over alv.cost writes to the same array as costs, which is read
				// for objectiveScale at the end.
				Vector.Create(columnCount, alv.cost, useInPlace: true, ArrayMutability.MutableStructure).ElementwiseDivideInPlace(columnMax);
				lowerBounds.ElementwiseMultiplyInPlace(columnMax);
				upperBounds.ElementwiseMultiplyInPlace(columnMax);
				// Rows left with no nonzero entry get factor 1 so the divisions below stay finite.
				for (int m = 0; m < rowCount; m++)
				{
					if (rowMax[m] == 0.0)
					{
						rowMax[m] = 1.0;
					}
				}
				alv.constraintMatrix.UnscaleRowsInPlace(rowMax);
                // Slack bounds are in the units of their row, so they are divided by the same row
                // factors.
                CoreImplementations<double>.VectorFunctions.Divide(rowMax.Length, alv.slackUpperBounds.Storage, rowMax.Storage, alv.slackUpperBounds.Storage);
                CoreImplementations<double>.VectorFunctions.Divide(rowMax.Length, alv.slackLowerBounds.Storage, rowMax.Storage, alv.slackLowerBounds.Storage);
			}
			else
			{
				// Rows-first path: the row factors are the rounded first-pass maxima, then column
				// extremes are measured again on the row-scaled matrix and applied without
				// rounding.
				columnMin.SetValue(double.PositiveInfinity);
				columnMax.SetValue(0.0);
				alv.constraintMatrix.UnscaleRowsInPlace(rowMax);
				using (IEnumerator<RowColumnValueTriplet<double>> enumerator = alv.constraintMatrix.NonzeroElements.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						RowColumnValueTriplet<double> element = enumerator.Current;
						double magnitude = Math.Abs(element.Value);
						if (magnitude != 0.0)
						{
							if (magnitude < columnMin.GetValue(element.Column))
							{
								columnMin.SetValue(magnitude, element.Column);
							}
							if (magnitude > columnMax.GetValue(element.Column))
							{
								columnMax.SetValue(magnitude, element.Column);
							}
						}
					}
				}
                CoreImplementations<double>.VectorFunctions.Divide(rowMax.Length, alv.slackUpperBounds.Storage, rowMax.Storage, alv.slackUpperBounds.Storage);
                CoreImplementations<double>.VectorFunctions.Divide(rowMax.Length, alv.slackLowerBounds.Storage, rowMax.Storage, alv.slackLowerBounds.Storage);
				for (int n = 0; n < columnCount; n++)
				{
					if (columnMax.GetValue(n) == 0.0)
					{
						columnMax.SetValue(1.0, n);
					}
				}
				alv.constraintMatrix.UnscaleColumnsInPlace(columnMax);
				costs.ElementwiseDivideInPlace(columnMax);
				lowerBounds.ElementwiseMultiplyInPlace(columnMax);
				upperBounds.ElementwiseMultiplyInPlace(columnMax);
			}
			rowScales = rowMax;
			columnScales = columnMax;
			// Taken after column scaling, so it reflects the rescaled costs.
			objectiveScale = RoundToPowerOfTwo(Vector.AbsoluteMax(costs));
		}

		/// <summary>
		/// Scales constraint rows and slack bounds only, leaving columns, costs and variable bounds
		/// unchanged.
		/// </summary>
		private void ScaleRows()
		{
			int rowCount = alv.get_V();
			int columnCount = alv.get_Z();
			if (rowCount == 0 || columnCount == 0)
			{
				return;
			}
			DenseVector<double> rowMin = Vector.Create<double>(rowCount);
			rowMin.SetValue(double.MaxValue);
			DenseVector<double> rowMax = Vector.Create<double>(rowCount);
			using (IEnumerator<RowColumnValueTriplet<double>> enumerator = alv.constraintMatrix.NonzeroElements.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					RowColumnValueTriplet<double> element = enumerator.Current;
					double magnitude = Math.Abs(element.Value);
					if (magnitude != 0.0)
					{
						if (magnitude < rowMin[element.Row])
						{
							rowMin[element.Row] = magnitude;
						}
						if (magnitude > rowMax[element.Row])
						{
							rowMax[element.Row] = magnitude;
						}
					}
				}
			}
			// Every row yields a finite ratio and limit is infinite, so columnsFirst always ends
			// false here for a nonempty model and V takes its rows path.
			columnsFirst = true;
			double limit = double.PositiveInfinity;
			for (int i = 0; i < rowCount; i++)
			{
				if (rowMax.GetValue(i) == 0.0)
				{
					rowMax.SetValue(1.0, i);
				}
				if (rowMax.GetValue(i) / rowMin.GetValue(i) < limit)
				{
					columnsFirst = false;
				}
			}
			for (int j = 0; j < rowCount; j++)
			{
				rowMax.SetValue(RoundToPowerOfTwo(rowMax.GetValue(j)), j);
			}
			alv.constraintMatrix.UnscaleRowsInPlace(rowMax);
            CoreImplementations<double>.VectorFunctions.Divide(rowMax.Length, alv.slackUpperBounds.Storage, rowMax.Storage, alv.slackUpperBounds.Storage);
            CoreImplementations<double>.VectorFunctions.Divide(rowMax.Length, alv.slackLowerBounds.Storage, rowMax.Storage, alv.slackLowerBounds.Storage);
			rowScales = rowMax;
			columnScales = null;
			DenseVector<double> costs = Vector.Create(columnCount, alv.cost, useInPlace: true, ArrayMutability.MutableStructure);
			objectiveScale = RoundToPowerOfTwo(Vector.AbsoluteMax(costs));
		}

		/// <summary>
		/// Reverses the scaling recorded by O on the model and its solution, returning early for an
		/// empty model just as scaling did.
		/// </summary>
		public override void V()
		{
			int rowCount = alv.get_V();
			int columnCount = alv.get_Z();
			if (rowCount != 0 && columnCount != 0)
			{
				DenseVector<double> costs = Vector.Create(columnCount, alv.cost, useInPlace: true, ArrayMutability.MutableStructure);
				DenseVector<double> lowerBounds = Vector.Create(columnCount, alv.lowerBounds, useInPlace: true, ArrayMutability.MutableStructure);
				DenseVector<double> upperBounds = Vector.Create(columnCount, alv.upperBounds, useInPlace: true, ArrayMutability.MutableStructure);
				// Rows were scaled last on this path, so they are undone first: rows, slack bounds
				// and the slack part of the solution are multiplied back, and constraint values
				// divided.
				if (columnsFirst)
				{
					alv.constraintMatrix.ScaleRowsInPlace(rowScales);
					CoreImplementations<double>.VectorFunctions.Multiply(rowScales.Length, alv.slackUpperBounds.Storage, rowScales.Storage, alv.slackUpperBounds.Storage);
					CoreImplementations<double>.VectorFunctions.Multiply(rowScales.Length, alv.slackLowerBounds.Storage, rowScales.Storage, alv.slackLowerBounds.Storage);
					// The solution holds the columnCount structural values first, then one slack
					// value per row; the slice bounds are inclusive.
					alv.solution.GetSlice(columnCount, columnCount + rowCount - 1).ElementwiseMultiplyInPlace(rowScales);
					alv.constraintValues.ElementwiseDivideInPlace(rowScales);
					alv.constraintMatrix.ScaleColumnsInPlace(columnScales);
					costs.ElementwiseMultiplyInPlace(columnScales);
					lowerBounds.ElementwiseDivideInPlace(columnScales);
					upperBounds.ElementwiseDivideInPlace(columnScales);
					// Structural values are divided because each scaled variable was measured as
					// x·s.
					alv.solution.GetSlice(0, columnCount - 1).ElementwiseDivideInPlace(columnScales);
					return;
				}
				// Skipped after row-only scaling, where columnScales is null.
				if (columnScales != null)
				{
					alv.constraintMatrix.ScaleColumnsInPlace(columnScales);
					costs.ElementwiseMultiplyInPlace(columnScales);
					lowerBounds.ElementwiseDivideInPlace(columnScales);
					upperBounds.ElementwiseDivideInPlace(columnScales);
					alv.solution.GetSlice(0, columnCount - 1).ElementwiseDivideInPlace(columnScales);
				}
				alv.constraintMatrix.ScaleRowsInPlace(rowScales);
				CoreImplementations<double>.VectorFunctions.Multiply(rowScales.Length, alv.slackUpperBounds.Storage, rowScales.Storage, alv.slackUpperBounds.Storage);
				CoreImplementations<double>.VectorFunctions.Multiply(rowScales.Length, alv.slackLowerBounds.Storage, rowScales.Storage, alv.slackLowerBounds.Storage);
				alv.solution.GetSlice(columnCount, columnCount + rowCount - 1).ElementwiseMultiplyInPlace(rowScales);
				alv.constraintValues.ElementwiseDivideInPlace(rowScales);
			}
		}
	}
}
