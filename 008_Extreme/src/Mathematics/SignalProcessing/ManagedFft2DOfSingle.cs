using System;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Implementation;
using Extreme.Collections;

namespace Extreme.Mathematics.SignalProcessing
{
    /// <summary>
    /// Represents the discrete two-dimensional Fourier transform
    /// implemented purely as managed code.
    /// </summary>
    public sealed class ManagedFft2DOfSingle : Fft2D<Single>
    {
        /// <summary>
        /// Creates a two-dimensional Fourier transform.
        /// </summary>
        /// <param name="operations">The object providing the implementation.</param>
        /// <param name="domain">The domain of the transform.</param>
        /// <param name="rowCount">The number of rows in the transform.</param>
        /// <param name="columnCount">The number of columns in the transform.</param>
        internal ManagedFft2DOfSingle(
            FftOperations<Single> operations, FftDomain domain,
            Int32 rowCount, Int32 columnCount)
            : base(domain, rowCount, columnCount)
        {
            // The provider is kept so that Commit can create the row and column transforms lazily,
            // and each of them may be managed or native depending on its length.
            this.operations = operations;
        }


        /// <summary>
        /// Prepares the transform so it can be used.
        /// </summary>
        protected override void Commit()
        {
            // Commit runs at the start of every transform call, so this guard ensures the 1D
            // transforms are only built once per instance.
            if (this.Committed)
            {
                return;
            }

            base.Commit();

            // The transforms along the rows have the domain of the 2D transform.
            if (this.Domain == FftDomain.Real)
            {
                // For a real domain, each row of length GetLength(1) produces GetLength(1)/2 + 1
                // complex coefficients, which is the width that the column pass works on.
                this.fftAlongV = this.operations.Create1DRealFft(this.GetLength(1));
            }
            else
            {
                this.fftAlongV = this.operations.Create1DComplexFft(this.GetLength(1));
            }

            // Rows are left unscaled so that the 2D scale factor gets applied exactly once, in the
            // column pass below.
            this.fftAlongV.ForwardScaleFactor = 1.0f;
            this.fftAlongV.BackwardScaleFactor = 1.0f;

            // The transforms along the columns are always complex and in place.
            this.fftAlongU = this.operations.Create1DComplexFft(this.GetLength(0));
            // The column transform is reused by the real and out-of-place paths, which always call
            // its in-place methods on the output columns.
            this.fftAlongU.InPlace = true;
            // Because the scale factors are copied here once, at commit time, changing the 2D
            // scale factors after the first transform has no effect on fftAlongU.
            this.fftAlongU.ForwardScaleFactor = this.ForwardScaleFactor;
            this.fftAlongU.BackwardScaleFactor = this.BackwardScaleFactor;
        }


        /// <summary>
        /// Calculates a 2D Fourier transform from real to complex.
        /// </summary>
        /// <param name="input">The samples of the input signal.</param>
        /// <param name="output">The Fourier coefficients of the signal.</param>
        public override void ForwardTransform(Array2D<Single> input,
            Array2D<Complex<Single>> output)
        {
            if (this.Domain != FftDomain.Real)
            {
                throw new InvalidOperationException();
            }

            if (input.Values == null)
            {
                throw new ArgumentNullException("input");
            }

            if (output.Values == null)
            {
                throw new ArgumentNullException("output");
            }

            this.Commit();

            Int32 lengthU = this.GetLength(0);
            Int32 lengthV = this.GetLength(1);

            // Do 1D transforms along the rows first.
            for (Int32 m = 0; m < lengthU; m++)
            {
                // Each real row of the input becomes a row of half-spectrum coefficients in the
                // output, so every output row must hold at least GetLength(1)/2 + 1 values.
                this.fftAlongV.ForwardTransform(input.Row(m), output.Row(m));
            }

            // Only half of the transforms along the columns are needed.
            for (Int32 m = 0; m < (lengthV / 2 + 1); m++)
            {
                // The columns past lengthV/2 are never written; for example, with lengthV = 8,
                // only columns 0 through 4 are transformed.
                this.fftAlongU.ForwardTransformInPlace(output.Column(m));
            }

            return;
        }


        /// <summary>
        /// Calculates a 2D Fourier transform from complex to complex.
        /// </summary>
        /// <param name="input">The samples of the input signal.</param>
        /// <param name="output">The Fourier coefficients of the signal.</param>
        public override void ForwardTransform(Array2D<Complex<Single>> input,
            Array2D<Complex<Single>> output)
        {
            if (this.Domain != FftDomain.Complex)
            {
                throw new InvalidOperationException();
            }

            // Only the reference of the two arrays is compared, so separate arrays that overlap in
            // memory are not detected here.
            if (input == output)
            {
                if (!this.InPlace)
                {
                    throw new InvalidOperationException(
                        "The input and output are the same, but the transform " +
                        "was not set up for in place calculation.");
                }

                this.ForwardTransformInPlace(output);
                return;
            }

            this.Commit();

            Int32 lengthU = this.GetLength(0);
            Int32 lengthV = this.GetLength(1);

            // Transform along the rows first.
            for (Int32 m = 0; m < lengthU; m++)
            {
                this.fftAlongV.ForwardTransform(input.Row(m), output.Row(m));
            }

            // Then transform along the columns.
            for (Int32 m = 0; m < lengthV; m++)
            {
                this.fftAlongU.ForwardTransformInPlace(output.Column(m));
            }

            return;
        }


        /// <summary>
        /// Calculates a 2D Fourier transform from complex to complex.
        /// </summary>
        /// <param name="input">The samples of the input signal.
        /// The same data represents the Fourier coefficients.</param>
        public override void ForwardTransformInPlace(
            Array2D<Complex<Single>> input)
        {
            if (this.Domain != FftDomain.Complex)
            {
                throw new InvalidOperationException();
            }

            if (!this.InPlace)
            {
                throw new InvalidOperationException();
            }

            if (input.Values == null)
            {
                throw new ArgumentNullException("input");
            }
            
            this.Commit();

            // The in-place transformation currently requires
            // temporary storage space.
            Int32 lengthU = this.GetLength(0);
            Int32 lengthV = this.GetLength(1);

            // The buffer is sized to the longer side so that it can serve for both the row pass
            // and the column pass, for example 8 elements for a 4 by 8 transform.
            ArraySlice<Complex<Single>> temp =
                new ArraySlice<Complex<Single>>(Math.Max(lengthU, lengthV));

            // Transform along the rows first.
            for (Int32 m = 0; m < lengthU; m++)
            {
                // Take the rows one at a time, and do
                // the in-place transformation manually.
                ArraySlice<Complex<Single>> row = input.Row(m);

                // Transform.
                this.fftAlongV.ForwardTransform(row, temp);

                // Then copy the data back to the rows.
                LinearAlgebraOperations.Copy(lengthV, temp, row);
            }

            // Then along the columns.
            for (Int32 m = 0; m < lengthV; m++)
            {
                // Take the columns one at a time, and do
                // the in-place transformation manually.
                Array1D<Complex<Single>> column = input.Column(m);

                // Transform.
                this.fftAlongU.ForwardTransform(column, temp);

                // Then copy the data back to the columns.
                LinearAlgebraOperations.Copy(lengthU, temp, column);
            }

            return;
        }


        /// <summary>
        /// Calculates a 2D Fourier transform from complex to real.
        /// </summary>
        /// <param name="input">The Fourier coefficients of the signal.</param>
        /// <param name="output">The samples of the output signal.</param>
        public override void BackwardTransform(Array2D<Complex<Single>> input,
            Array2D<Single> output)
        {
            if (this.Domain != FftDomain.Real)
            {
                throw new InvalidOperationException();
            }

            this.Commit();

            Int32 lengthU = this.GetLength(0);
            Int32 lengthV = this.GetLength(1);

            // Do a 1D transform along each column.
            Array2D<Complex<Single>> tempData =
                new Array2D<Complex<Single>>(lengthU, (lengthV / 2 + 1));

            // Only the lengthV/2 + 1 columns of the half spectrum are read from the input; for
            // example, with lengthV = 8, only 5 columns are used.
            for (Int32 m = 0; m < (lengthV / 2 + 1); m++)
            {
                Array1D<Complex<Single>> outputColumn =
                    tempData.Column(m);
                LinearAlgebraOperations.Copy<Complex<Single>>(
                    lengthU, input.Column(m), outputColumn);

                // The backward order is the reverse of the forward order: columns first and rows
                // last, so that the final complex-to-real step is applied along each row.
                this.fftAlongU.BackwardTransformInPlace(outputColumn);
            }

            // Then do transforms along the rows.
            for (Int32 m = 0; m < lengthU; m++)
            {
                // Each row of tempData holds lengthV/2 + 1 coefficients, from which a real row of
                // lengthV samples is rebuilt.
                this.fftAlongV.BackwardTransform(tempData.Row(m), output.Row(m));
            }

            return;
        }


        /// <summary>
        /// Calculates a 2D Fourier transform from complex to complex.
        /// </summary>
        /// <param name="input">The Fourier coefficients of the signal.</param>
        /// <param name="output">The samples of the output signal.</param>
        public override void BackwardTransform(Array2D<Complex<Single>> input,
            Array2D<Complex<Single>> output)
        {
            if (this.Domain != FftDomain.Complex)
            {
                throw new InvalidOperationException(
                    "The domain of the FFT is not complex.");
            }

            if (input == output)
            {
                if (!this.InPlace)
                {
                    throw new InvalidOperationException(
                        "The input and output are the same, but the transform " +
                        "was not set up for in place calculation.");
                }

                this.BackwardTransformInPlace(output);
                return;
            }

            this.Commit();

            Int32 lengthU = this.GetLength(0);
            Int32 lengthV = this.GetLength(1);

            // Do a 1D transform along each row.
            for (Int32 m = 0; m < lengthU; m++)
            {
                this.fftAlongV.BackwardTransform(input.Row(m), output.Row(m));
            }

            // Then do transforms along the columns.
            for (Int32 m = 0; m < lengthV; m++)
            {
                // The column pass again works in place on the output, so the output must already
                // hold the result of the row pass before this loop runs.
                this.fftAlongU.BackwardTransformInPlace(output.Column(m));
            }

            return;
        }
        
        
        /// <summary>
        /// Calculates a 2D Fourier transform from complex to complex.
        /// </summary>
        /// <param name="input">The Fourier coefficients of the signal.
        /// The same data represents the samples.</param>
        public override void BackwardTransformInPlace(
            Array2D<Complex<Single>> input)
        {
            if (this.Domain != FftDomain.Complex)
            {
                throw new InvalidOperationException();
            }

            if (!this.InPlace)
            {
                throw new InvalidOperationException();
            }
            
            this.Commit();
            
            Int32 lengthU = this.GetLength(0);
            Int32 lengthV = this.GetLength(1);

            // Do a 1D transform along each column.
            for (Int32 m = 0; m < lengthV; m++)
            {
                // The columns are transformed in place directly, while the rows below go through a
                // buffer and a copy, since only the in-place path of the row transform is bypassed
                // there.
                this.fftAlongU.BackwardTransformInPlace(input.Column(m));
            }

            // This buffer only needs to hold one row, so its length is lengthV.
            ArraySlice<Complex<Single>> tempData =
                new ArraySlice<Complex<Single>>(lengthV);

            // Then do transforms along the rows.
            for (Int32 m = 0; m < lengthU; m++)
            {
                ArraySlice<Complex<Single>> s = input.Row(m);
                this.fftAlongV.BackwardTransform(s, tempData);
                LinearAlgebraOperations.Copy(lengthV, tempData, s);
            }

            return;
        }

        private FftOperations<Single> operations;
        private Fft<Single> fftAlongV;
        private Fft<Single> fftAlongU;
    }
}
