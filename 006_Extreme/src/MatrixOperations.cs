/*
 * Builds standardized copies of data matrices, column by column. LinearTransformation routes every
 * one-argument Apply and InverseApply call to a two-argument override, where a null destination
 * asks for a new result and a destination equal to the source asks for the work to be done in
 * place. AffineTransformation learns one offset and one scale per column from a matrix when it is
 * constructed, then subtracts the offset and divides by the scale, or multiplies and adds for the
 * inverse. Preprocess copies a list of vectors into a new matrix, optionally adding a column of
 * ones, centering each column and scaling it to unit norm, either serially or in parallel.
 */
using System;
using System.Collections.Generic;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Numerics;
using Extreme.Statistics;
using System.Threading.Tasks;
using Extreme.Statistics.Multivariate;
using Extreme.Statistics.Tests;

namespace Extreme
{
	/// <summary>
	/// The two-argument overrides take a as the source and b as the destination, and return the
	/// destination that was actually used.
	/// </summary>
	abstract class LinearTransformation
	{
		public abstract Matrix<double> Apply(Matrix<double> a, Matrix<double> b);
		public abstract Vector<double> Apply(Vector<double> a, Vector<double> b);
		protected LinearTransformation()
		{
		}
		/// <summary>
		/// A shared instance whose every method copies a into b and returns the result of CopyTo.
		/// </summary>
		public readonly static LinearTransformation Identity = new IdentityTransformation();
		public static AffineTransformation Standardize(Matrix<double> a)
		{
			return new AffineTransformation(a);
		}
		public static AffineTransformation Standardize(Matrix<double> a, bool zeroCenter, ScalingMethod scaling, Vector<double> weights = null)
		{
			return new AffineTransformation(a, zeroCenter, scaling, weights);
		}

		public virtual bool IsIdentity => false;
		public virtual bool CanBeInPlace => false;
		public Matrix<double> Apply(Matrix<double> a)
		{
			// Passing a null destination lets the override allocate the result.
			return Apply(a, null);
		}
		/// <summary>
		/// Passing a as both arguments makes the override's reference check a == b select its
		/// in-place branch.
		/// </summary>
		public Matrix<double> ApplyInPlace(Matrix<double> a)
		{
			return Apply(a, a);
		}
		public Vector<double> Apply(Vector<double> a)
		{
			return Apply(a, null);
		}
		public Vector<double> ApplyInPlace(Vector<double> a)
		{
			if (!CanBeInPlace)
				throw new InvalidOperationException("The transformation cannot be performed in place.");
			return Apply(a, a);
		}
		public virtual Matrix<double> InverseApply(Matrix<double> a, Matrix<double> b)
		{
			// The base inverse throws, so only subclasses that override it can be inverted.
			throw new InvalidOperationException("The inverse is not available for this transformation.");
		}
		public Matrix<double> InverseApply(Matrix<double> a)
		{
			return InverseApply(a, null);
		}
		public Matrix<double> InverseApplyInPlace(Matrix<double> a)
		{
			if (!CanBeInPlace)
				throw new InvalidOperationException("The transformation cannot be performed in place.");
			return InverseApply(a, a);
		}
		public virtual Vector<double> InverseApply(Vector<double> a, Vector<double> b)
		{
			throw new InvalidOperationException("The inverse is not available for this transformation.");
		}
		public Vector<double> InverseApply(Vector<double> a)
		{
			return InverseApply(a, null);
		}
		public Vector<double> InverseApplyInPlace(Vector<double> a)
		{
			if (!CanBeInPlace)
				throw new InvalidOperationException("The transformation cannot be performed in place.");
			return InverseApply(a, a);
		}
		class IdentityTransformation : LinearTransformation
		{
			public IdentityTransformation()
			{
			}
			public override bool IsIdentity => true;
			public override bool CanBeInPlace => true;
			public override Matrix<double> Apply(Matrix<double> a, Matrix<double> b)
			{
				return a.CopyTo(b);
			}
			public override Vector<double> Apply(Vector<double> a, Vector<double> b)
			{
				return a.CopyTo(b);
			}
			public override Matrix<double> InverseApply(Matrix<double> a, Matrix<double> b)
			{
				return a.CopyTo(b);
			}
			public override Vector<double> InverseApply(Vector<double> a, Vector<double> b)
			{
				return a.CopyTo(b);
			}
		}
	}
	/// <summary>
	/// Represents a linear transformation of a vector of <see cref="double"/>-precision
	/// floating-point variables.
	/// </summary>
	class AffineTransformation : LinearTransformation
	{
		/// <summary>
		/// One entry per column of the matrix given to the constructor; column i maps x to (x -
		/// offsets[i]) / scales[i].
		/// </summary>
		Vector<double> m_scales, m_offsets;
		public AffineTransformation(Matrix<double> a, bool zeroCenter, ScalingMethod scaling, Vector<double> weights)
		{
			// A null or constant weight vector makes the constructor use the unweighted
			// statistics.
			bool constantWeights = weights == null || weights is ConstantVector<double>;
			// Calculate offset values.
			if (zeroCenter)
			{
				if (constantWeights)
					m_offsets = a.ReduceColumns(Stats.Mean);
				else
					m_offsets = a.ReduceColumns(v => Stats.WeightedMean(v, weights));
			}
			else
			{
				// Without centering the offsets are zero, so the subtraction in Apply leaves the
				// values unchanged.
				m_offsets = Vector.CreateConstant(a.ColumnCount, 0.0);
			}
			// The offsets are marked immutable before they are exposed through Offsets; Level
			// scaling may share this same vector as its scales.
			var t = m_offsets.ProtectInPlace(ArrayMutability.Immutable);
			Func<Vector<double>, double> scaleFunction = null;
			switch (scaling)
			{
				case ScalingMethod.UnitVariance:
					if (constantWeights)
						scaleFunction = Stats.StandardDeviation;
					else
						scaleFunction = v => Stats.WeightedStandardDeviation(v, weights);
					break;
				case ScalingMethod.VectorNorm:
					if (!zeroCenter)
					{
						if (constantWeights)
							scaleFunction = v => v.Norm();
						else
							scaleFunction = v => v.WeightedNorm(weights);
					}
					else
					{
						// Scale to vector norm N-1
						if (constantWeights)
							scaleFunction = v => Math.Sqrt(v.Length - 1) * Stats.StandardDeviation(v);
						else
						{
							// The weighted case centers a new copy of the column on its weighted
							// mean and then takes the weighted norm of that copy.
							scaleFunction = v => Vector.SubtractInto(v, Stats.WeightedMean(v, weights), Vector.Create<double>(v.Length)).WeightedNorm(weights);
						}
					}
					break;
				case ScalingMethod.Pareto:
					// Example: a standard deviation of 4 gives a scale of 2.
					scaleFunction = v => Math.Sqrt(Stats.StandardDeviation(v));
					break;
				case ScalingMethod.Range:
					// Example: a column of 2, 5 and 9 gives a scale of 7.
					scaleFunction = v => v.Max() - v.Min();
					break;
				case ScalingMethod.Level:
					// With centering, the scales reuse the offsets vector itself, so each column
					// is divided by its own mean; for example, a mean of 4 turns a value of 6 into
					// (6 - 4) / 4 = 0.5.
					if (zeroCenter)
						m_scales = m_offsets;
					else
						scaleFunction = Stats.Mean<double>;
					break;
				default:
					// Any other scaling method leaves the values unscaled, with a scale of 1 for
					// each column.
					m_scales = Vector.CreateConstant(a.ColumnCount, 1d);
					break;
			}
			// No scale function is set only where m_scales has already been assigned, so m_scales
			// is always set after this step.
			if (scaleFunction != null)
				m_scales = a.ReduceColumns(scaleFunction);
			var u = m_scales.ProtectInPlace(ArrayMutability.Immutable);
		}

		/// <summary>
		/// Centers on the column means and scales to unit standard deviation, without weights.
		/// </summary>
		public AffineTransformation(Matrix<double> a) :
			this(a, true, ScalingMethod.UnitVariance, null)
		{ }

		public override bool CanBeInPlace => true;
		public Vector<double> Offsets => m_offsets;
		public Vector<double> Scales => m_scales;
		public override Matrix<double> Apply(Matrix<double> a, Matrix<double> b)
		{
			int i = 0;
			// This is a reference comparison: only the very same matrix object selects the
			// in-place branch.
			if (a == b)
			{
				foreach (var col in a.Columns)
				{
					// The column vectors write through to a, so a itself is standardized.
					col.SubtractInPlace(m_offsets[i]).DivideInPlace(m_scales[i]);
					i++;
				}
			}
			else
			{
				if (b == null)
					b = Matrix.Create<double>(a.RowCount, a.ColumnCount);
				foreach (var col in a.Columns)
				{
					// The shifted values are written into b's column, which is then divided in
					// place.
					Vector.SubtractInto(col, m_offsets[i], b.GetColumn(i)).DivideInPlace(m_scales[i]);
					i++;
				}
			}
			return b;
		}

		public override Vector<double> Apply(Vector<double> a, Vector<double> b)
		{
			if (a == b)
				return a.SubtractInPlace(m_offsets).ElementwiseDivideInPlace(m_scales);
			return Vector.SubtractInto(a, m_offsets, b).ElementwiseDivideInPlace(m_scales);
		}

		public override Matrix<double> InverseApply(Matrix<double> a, Matrix<double> b)
		{
			int i = 0;
			if (a == b)
			{
				foreach (var col in a.Columns)
				{
					// The steps run in reverse order to Apply; with an offset of 4 and a scale of
					// 2, the value 8 becomes 2, and 2 * 2 + 4 gives back 8.
					col.MultiplyInPlace(m_scales[i]).AddInPlace(m_offsets[i]);
					i++;
				}
			}
			else
			{
				if (b == null)
					b = Matrix.Create<double>(a.RowCount, a.ColumnCount);
				foreach (var col in a.Columns)
				{
					Vector.MultiplyInto(col, m_scales[i], b.GetColumn(i)).AddInPlace(m_offsets[i]);
					i++;
				}
			}
			return b;
		}

		public override Vector<double> InverseApply(Vector<double> a, Vector<double> b)
		{
			if (a == b)
				return a.ElementwiseMultiplyInPlace(m_scales).AddInPlace(m_offsets);
			return Vector.ElementwiseMultiplyInto(a, m_scales, b).AddInPlace(m_offsets);
		}
	}

	internal static class MatrixOperations
	{
		/// <summary>
		/// Centers and scales the columns according to the specified parameter.
		/// </summary>
		/// <param name="columns">The source columns.</param>
		/// <param name="addIntercept">Adds a leading column of ones if set to true.</param>
		/// <param name="collectMeans">Centers the columns and returns their means if set to true.</param>
		/// <param name="collectNorms">Scales the columns to unit norm and returns their norms if set to true.</param>
		public static Matrix<double> Preprocess(
			this IList<IVector> columns,
			bool addIntercept,
			bool collectMeans,
			bool collectNorms,
			ParallelOptions parameters,
			out Vector<double> means,
			out Vector<double> norms)
		{
			// An output stays null when the matching flag is false.
			means = null;
			norms = null;

			// The row count comes from the first column, and every column is copied into a column
			// of this length.
			int n = columns[0].Length;
			// Target columns are shifted past the intercept column, while means and norms stay
			// indexed by source position.
			int shift = addIntercept ? 1 : 0;

			var data = Matrix.Create<double>(n, shift + columns.Count);
			if (addIntercept)
				data.GetColumn(0).SetValue(1);

			if (collectNorms)
				norms = Vector.Create<double>(columns.Count);
			if (collectMeans)
				means = Vector.Create<double>(columns.Count);

			if (ParallelHelper.IsParallel(parameters))
			{
				// C# lambdas cannot capture out parameters, so the vectors are captured through
				// locals instead.
				var outMeans = means;
				var outNorms = norms;
				Parallel.For(0, columns.Count, i =>
				{
					// Each iteration writes only its own target column and its own entry of the
					// outputs.
					var targetColumn = data.Columns[i + shift];
					var sourceVariable = columns[i].As<double>();
					sourceVariable.CopyTo(targetColumn);

					if (collectMeans)
					{
						outMeans[i] = Stats.Mean(sourceVariable);
						targetColumn.SubtractInPlace(outMeans[i]);
					}
					if (collectNorms)
					{
						outNorms[i] = targetColumn.Norm();
						// A norm near zero is replaced by 1 to avoid dividing by zero; for
						// example, a centered constant column of 5, 5 and 5 stays all zeros, and
						// its norm is reported as 1.
						if (outNorms[i] < 2.220446049250313e-16)
							outNorms[i] = 1;
						targetColumn.MultiplyInPlace(1 / outNorms[i]);
					}
				});
			}
			else
			{
				// Performs the same steps as the parallel branch, one column at a time.
				for (int i = 0; i < columns.Count; i++)
				{
					var targetColumn = data.Columns[i + shift];
					var sourceVariable = columns[i].As<double>();
					sourceVariable.CopyTo(targetColumn);

					if (collectMeans)
					{
						means[i] = Stats.Mean(sourceVariable);
						targetColumn.SubtractInPlace(means[i]);
					}
					if (collectNorms)
					{
						norms[i] = targetColumn.Norm();
						if (norms[i] < 2.220446049250313e-16)
							norms[i] = 1;
						targetColumn.MultiplyInPlace(1 / norms[i]);
					}
				}
			}
			// The matrix has shift + columns.Count columns, with the intercept in column 0 when it
			// was requested.
			return data;
		}
	}
}
