using System;
using System.Linq;
using Extreme.Collections;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Implementation;

namespace Extreme.Mathematics.SignalProcessing
{
	/// <summary>
	/// Implements the 2-dimensional Fourier transform using the managed
	/// implementation.
	/// </summary>
	/// <remarks>
	/// <para>This is an internal implementation of FFT2D.</para>
	/// </remarks>
	public sealed class ManagedFft2D : Fft2D<double>
	{
		/// <summary>
		/// Rows are transformed by firstFft, with length equal to the column count. Columns are
		/// transformed by secondFft, with length equal to the row count.
		/// </summary>
		FftProvider<double> provider;
		Fft<double> firstFft;
		Fft<double> secondFft;

		internal ManagedFft2D(FftProvider<double> provider, FftDomain domain, int nrows, int ncols)
			: base(domain, nrows, ncols)
		{
			this.provider = provider;
		}

		/// <summary>
		/// Perform the initial part of committing to a transform layout.
		/// </summary>
		protected override void Commit()
		{
			// Commit can be reached from every transform call, so repeat calls return early and
			// the 1D transforms are built only once.
			if (Committed)
				return;

			// Marks the base as committed before the inner transforms are created, which locks the
			// 2D scale factors that are copied below.
			base.Commit();

			if (Domain == FftDomain.Real)
				firstFft = provider.Create1DRealFft(GetLength(1));
			else
				firstFft = provider.Create1DComplexFft(GetLength(1));

			// The row pass is unscaled, so the 2D scaling comes only from the column pass. Scaling
			// both passes would apply the factor twice.
			firstFft.ForwardScaleFactor = 1d;
			firstFft.BackwardScaleFactor = 1d;

			secondFft = provider.Create1DComplexFft(GetLength(0));
			// Columns are transformed in place inside the output array, so the column transform
			// has to allow in-place use.
			secondFft.InPlace = true;
			secondFft.ForwardScaleFactor = this.ForwardScaleFactor;
			secondFft.BackwardScaleFactor = this.BackwardScaleFactor;
		}

		/// <summary>
		/// Executes a forward (direct) transformation.
		/// </summary>
		/// <param name="input">The domain values to transform.</param>
		/// <param name="output">
		/// The frequency values that pertain to the given domain values.
		/// </param>
		public override void ForwardTransform(Array2D<double> input, Array2D<Complex<double>> output)
		{
			if (Domain != FftDomain.Real)
				throw new InvalidOperationException();

			if (input == null)
				throw new ArgumentNullException("input");
			if (output == null)
				throw new ArgumentNullException("output");

			Commit();

			int nrows = GetLength(0);
			for (int i = 0; i < nrows; i++)
				firstFft.ForwardTransform(input.Row(i), output.Row(i));

			int ncols = GetLength(1);
			// A real row of length ncols yields ncols / 2 + 1 complex values, so only those
			// columns hold data; ncols 8 gives 5 columns.
			for (int j = 0; j < ncols / 2 + 1; j++)
				secondFft.ForwardTransformInPlace(output.Column(j));
		}

		/// <summary>
		/// Executes a forward (direct) transformation.
		/// </summary>
		/// <param name="input">The domain values to transform.</param>
		/// <param name="output">
		/// The frequency values that pertain to the given domain values.
		/// </param>
		public override void ForwardTransform(Array2D<Complex<double>> input, Array2D<Complex<double>> output)
		{
			if (Domain != FftDomain.Complex)
				throw new InvalidOperationException();

			// Rows are written to output before the columns are read, so sharing input and output
			// is only allowed when the transform was set up for in-place use.
			if (input == output && !InPlace)
				throw new InvalidOperationException("The input and output are the same, but the transform was not set up for in place calculation.");

			Commit();

			if (input == output)
			{
				ForwardTransformInPlace(output);
				return;
			}

			int nrows = GetLength(0);
			int ncols = GetLength(1);

			for (int i = 0; i < nrows; i++)
				firstFft.ForwardTransform(input.Row(i), output.Row(i));

			for (int j = 0; j < ncols; j++)
				secondFft.ForwardTransformInPlace(output.Column(j));
		}

		/// <summary>
		/// Performs a forward transformation in place.
		/// </summary>
		/// <param name="input">
		/// Contains the time vector values when calculating the inverse transform,
		/// or contains frequency vector values when calculating the direct transform.
		/// On exit, contains the transformed vector.
		/// </param>
		public override void ForwardTransformInPlace(Array2D<Complex<double>> input)
		{
			if (Domain != FftDomain.Complex)
				throw new InvalidOperationException();

			if (!InPlace)
				throw new InvalidOperationException();

			if (input == null)
				throw new ArgumentNullException("input");

			Commit();

			int nrows = GetLength(0);
			int ncols = GetLength(1);

			// The scratch buffer is long enough for either a row or a column, so one buffer serves
			// both passes.
			var slice = new ArraySlice<Complex<double>>(Math.Max(nrows, ncols));

			// Row transforms
			for (int i = 0; i < nrows; i++)
			{
				var row = input.Row(i);
				firstFft.ForwardTransform(row, slice);

				// The row result is written to scratch space first and then copied back, so the
				// row transform never reads and writes the same storage.
				LinearAlgebraOperations.Copy(ncols, slice, row);
			}

			// 1-dimensional FFT along columns
			for (int j = 0; j < ncols; j++)
			{
				Array1D<Complex<double>> column = input.Column(j);
				secondFft.ForwardTransform(column, slice);

				LinearAlgebraOperations.Copy(nrows, slice, column);
			}
		}

		/// <summary>
		/// Executes a backward (inverse) transformation.
		/// </summary>
		/// <param name="input">The frequency values to transform.</param>
		/// <param name="output">
		/// The domain values that pertains to the given frequency values.
		/// </param>
		public override void BackwardTransform(Array2D<Complex<double>> input, Array2D<double> output)
		{
			if (Domain != FftDomain.Real)
				throw new InvalidOperationException();

			Commit();

			int nrows = GetLength(0);
			int ncols = GetLength(1);

			// Backward real transforms run the column pass first on a half-width copy, so the
			// caller's input is left unchanged.
			Array2D<Complex<double>> outputBuffer = new Array2D<Complex<double>>(nrows, ncols / 2 + 1);

			// Column transforms
			for (int j = 0; j < ncols / 2 + 1; j++)
			{
				Array1D<Complex<double>> column = outputBuffer.Column(j);
				// Only nrows elements are copied per column; input must have at least ncols / 2 +
				// 1 columns.
				LinearAlgebraOperations.Copy(nrows, input.Column(j).Slice, column.Slice);

				secondFft.BackwardTransformInPlace(column);
			}

			// The row pass turns each half-spectrum row back into ncols real values.
			for (int i = 0; i < nrows; i++)
				firstFft.BackwardTransform(outputBuffer.Row(i), output.Row(i));
		}

		/// <summary>
		/// Executes a backward (inverse) transformation.
		/// </summary>
		/// <param name="input">The frequency values to transform.</param>
		/// <param name="output">
		/// The domain values that pertains to the given frequency values.
		/// </param>
		public override void BackwardTransform(Array2D<Complex<double>> input, Array2D<Complex<double>> output)
		{
			if (Domain != FftDomain.Complex)
				throw new InvalidOperationException("The domain of the FFT is not complex.");

			if (input == output)
				if (!InPlace)
					throw new InvalidOperationException("The input and output are the same, but the transform was not set up for in place calculation.");

			Commit();

			if (input == output)
			{
				BackwardTransformInPlace(output);
				return;
			}

			int nrows = GetLength(0);
			int ncols = GetLength(1);

			// The forward transform runs rows then columns; the backward transform uses the same
			// order here, and the scale factor is still applied once, by the column pass.
			for (int i = 0; i < nrows; i++)
				firstFft.BackwardTransform(input.Row(i), output.Row(i));

			for (int j = 0; j < ncols; j++)
				secondFft.BackwardTransformInPlace(output.Column(j));
		}

		/// <summary>
		/// Performs a backward transformation in place.
		/// </summary>
		/// <param name="input">
		/// Contains the time vector values when calculating the inverse transform,
		/// or contains frequency vector values when calculating the direct transform.
		/// On exit, contains the transformed vector.
		/// </param>
		public override void BackwardTransformInPlace(Array2D<Complex<double>> input)
		{
			if (Domain != FftDomain.Complex)
				throw new InvalidOperationException();

			if (!InPlace)
				throw new InvalidOperationException();

			Commit();

			int nrows = GetLength(0);
			int ncols = GetLength(1);

			ArraySlice<Complex<double>> slice = new ArraySlice<Complex<double>>(ncols);

			// 1-dimensional FFT along columns
			for (int i = 0; i < ncols; i++)
				secondFft.BackwardTransformInPlace(input.Column(i));

			// Row transforms
			slice = new ArraySlice<Complex<double>>(ncols);
			// The backward in-place transform runs columns first, then rows, which reverses the
			// order of ForwardTransformInPlace.
			for (int i = 0; i < nrows; i++)
			{
				var row = input.Row(i);
				firstFft.BackwardTransform(row, slice);

				LinearAlgebraOperations.Copy(ncols, slice, row);
			}
		}
	}
}
