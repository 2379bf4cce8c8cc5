using System;
using System.Runtime.CompilerServices;
using Extreme.Collections;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Mathematics.SignalProcessing
{
    /// <summary>
    /// Provides the base class for transformers of two-dimensional data.
    /// </summary>
    public abstract class Fft2D<T> : FftBase<T>
    {
        /// <summary>
        /// Performs a forward transformation.
        /// </summary>
        /// <param name="input">The input array.</param>
        /// <param name="output">The output array.</param>
        public abstract void ForwardTransform(Array2D<T> input, Array2D<Complex<T>> output);
        /// <summary>
        /// Performs a forward transformation.
        /// </summary>
        /// <param name="input">The input array.</param>
        /// <param name="output">The output array.</param>
        public abstract void ForwardTransform(Array2D<Complex<T>> input, Array2D<Complex<T>> output);
        /// <summary>
        /// Performs a forward transformation in place.
        /// </summary>
        /// <param name="input">The input array.</param>
        public abstract void ForwardTransformInPlace(Array2D<Complex<T>> input);
        /// <summary>
        /// Performs a backward transformation.
        /// </summary>
        /// <param name="input">The input array.</param>
        /// <param name="output">The output array.</param>
        public abstract void BackwardTransform(Array2D<Complex<T>> input, Array2D<T> output);
        /// <summary>
        /// Performs a backward transformation.
        /// </summary>
        /// <param name="input">The input array.</param>
        /// <param name="output">The output array.</param>
        public abstract void BackwardTransform(Array2D<Complex<T>> input, Array2D<Complex<T>> output);
        /// <summary>
        /// Performs a backward transformation in place.
        /// </summary>
        /// <param name="input">The input array.</param>
        public abstract void BackwardTransformInPlace(Array2D<Complex<T>> input);

        /// <summary>
        /// Initializes a new instance of the <see cref="Fft2D{T}"/> class.
        /// </summary>
        /// <param name="domain">The domain of the input.</param>
        /// <param name="rowCount">The size of the first dimension.</param>
        /// <param name="columnCount">The size of the second dimension.</param>
        protected Fft2D(FftDomain domain, int rowCount, int columnCount)
            : base(domain, rowCount, columnCount)
        { }

        /// <summary>
        /// Creates a real FFT object.
        /// </summary>
        /// <param name="rowCount">The size of the first dimension.</param>
        /// <param name="columnCount">The size of the second dimension.</param>
        /// <returns>A transformer (FFT object) instance.</returns>
        public static Fft2D<T> CreateReal(int rowCount, int columnCount)
        {
            // The provider behind CoreImplementations<T>.Fft decides which sizes are supported;
            // the base provider throws NotSupportedException for every 2D request.
            return CoreImplementations<T>.Fft.Create2DRealFft(rowCount, columnCount);
        }

        /// <summary>
        /// Creates a complex FFT object.
        /// </summary>
        /// <param name="rowCount">The size of the first dimension.</param>
        /// <param name="columnCount">The size of the second dimension.</param>
        /// <returns>A transformer (FFT object) instance.</returns>
        public static Fft2D<T> CreateComplex(int rowCount, int columnCount)
        {
            // Same provider lookup as CreateReal; sizes are validated by the provider, not here.
            return CoreImplementations<T>.Fft.Create2DComplexFft(rowCount, columnCount);
        }

        /// <summary>
        /// Performs a forward transformation for a real array.
        /// </summary>
        /// <param name="input">The input array.</param>
        /// <param name="output">The output array.</param>
        /// <remarks>
        /// <para>This method assumes that input and output values are represented
        /// in memory in column-major order.</para>
        /// </remarks>
        public void ForwardTransform(DenseMatrix<T> input, ComplexConjugateSignalMatrix<T> output)
        {
            if (input == null)
                throw new ArgumentNullException("input");
            if (output == null)
                throw new ArgumentNullException("output");
            // Sizes come from the transform, not from the arguments, so a matrix of the wrong
            // shape is rejected before any storage is touched.
            int rowCount = this.GetLength(0), columnCount = this.GetLength(1);
            if (input.RowCount != rowCount)
                throw new DimensionMismatchException(
                    DimensionType.Row, "input", DimensionType.Row);
            if (input.ColumnCount != columnCount)
                throw new DimensionMismatchException(
                    DimensionType.Column, "input", DimensionType.Column);
            if (output.RowCount != rowCount)
                throw new DimensionMismatchException(
                    DimensionType.Row, "output", DimensionType.Row);
            if (output.ColumnCount != columnCount)
                throw new DimensionMismatchException(
                    DimensionType.Column, "output", DimensionType.Column);

            // The output's internal matrix holds only the stored half of the conjugate-symmetric
            // result; the Array2D overload writes into that half directly.
            this.ForwardTransform(input.Storage, output.InternalMatrix);
        }

        /// <summary>
        /// Performs a forward transformation for a complex array.
        /// </summary>
        /// <param name="input">The input array.</param>
        /// <param name="output">The output array.</param>
        /// <remarks>
        /// <para>This method assumes that input and output values are represented
        /// in memory in column-major order.</para>
        /// </remarks>
        public void ForwardTransform(DenseMatrix<Complex<T>> input, DenseMatrix<Complex<T>> output)
        {
            if (input == null)
                throw new ArgumentNullException("input");
            if (output == null)
                throw new ArgumentNullException("output");
            int rowCount = this.GetLength(0), columnCount = this.GetLength(1);
            if (input.RowCount != rowCount)
                throw new DimensionMismatchException(
                    DimensionType.Row, "input", DimensionType.Row);
            if (input.ColumnCount != columnCount)
                throw new DimensionMismatchException(
                    DimensionType.Column, "input", DimensionType.Column);
            if (output.RowCount != rowCount)
                throw new DimensionMismatchException(
                    DimensionType.Row, "output", DimensionType.Row);
            if (output.ColumnCount != columnCount)
                throw new DimensionMismatchException(
                    DimensionType.Column, "output", DimensionType.Column);

            // Both storages are passed as-is, so the column-major assumption in the remarks
            // applies to their layout.
            this.ForwardTransform(input.Storage, output.Storage);
        }

        /// <summary>
        /// Performs a forward transformation in place.
        /// </summary>
        /// <param name="input">The input array.</param>
        /// <remarks>
        /// <para>This method assumes that input and output values are represented
        /// in memory in column-major order.</para>
        /// </remarks>
        public void ForwardTransformInPlace(DenseMatrix<Complex<T>> input)
        {
            if (input == null)
                throw new ArgumentNullException("input");
            int rowCount = this.GetLength(0), columnCount = this.GetLength(1);
            if (input.RowCount != rowCount)
                throw new DimensionMismatchException(
                    DimensionType.Row, "input", DimensionType.Row);
            if (input.ColumnCount != columnCount)
                throw new DimensionMismatchException(
                    DimensionType.Column, "input", DimensionType.Column);

            // The transform overwrites the caller's storage; no copy of the input is kept.
            this.ForwardTransformInPlace(input.Storage);
        }

        /// <summary>
        /// Performs a backward transformation for a complex array producing a real array.
        /// </summary>
        /// <param name="input">The input array.</param>
        /// <param name="output">The output array.</param>
        /// <remarks>
        /// <para>This method assumes that input and output values are represented
        /// in memory in column-major order.</para>
        /// </remarks>
        public void BackwardTransform(ComplexConjugateSignalMatrix<T> input, DenseMatrix<T> output)
        {
            if (input == null)
                throw new ArgumentNullException("input");
            if (output == null)
                throw new ArgumentNullException("output");
            int rowCount = this.GetLength(0), columnCount = this.GetLength(1);
            if (input.RowCount != rowCount)
                throw new DimensionMismatchException(
                    DimensionType.Row, "input", DimensionType.Row);
            if (input.ColumnCount != columnCount)
                throw new DimensionMismatchException(
                    DimensionType.Column, "input", DimensionType.Column);
            if (output.RowCount != rowCount)
                throw new DimensionMismatchException(
                    DimensionType.Row, "output", DimensionType.Row);
            if (output.ColumnCount != columnCount)
                throw new DimensionMismatchException(
                    DimensionType.Column, "output", DimensionType.Column);

            // Reads only the stored half of the conjugate-symmetric input to produce the full real
            // output.
            this.BackwardTransform(input.InternalMatrix, output.Storage);
        }

        /// <summary>
        /// Performs a backward transformation for a complex array.
        /// </summary>
        /// <param name="input">The input array.</param>
        /// <param name="output">The output array.</param>
        /// <remarks>
        /// <para>This method assumes that input and output values are represented
        /// in memory in column-major order.</para>
        /// </remarks>
        public void BackwardTransform(DenseMatrix<Complex<T>> input, DenseMatrix<Complex<T>> output)
        {
            if (input == null)
                throw new ArgumentNullException("input");
            if (output == null)
                throw new ArgumentNullException("output");
            int rowCount = this.GetLength(0), columnCount = this.GetLength(1);
            if (input.RowCount != rowCount)
                throw new DimensionMismatchException(
                    DimensionType.Row, "input", DimensionType.Row);
            if (input.ColumnCount != columnCount)
                throw new DimensionMismatchException(
                    DimensionType.Column, "input", DimensionType.Column);
            if (output.RowCount != rowCount)
                throw new DimensionMismatchException(
                    DimensionType.Row, "output", DimensionType.Row);
            if (output.ColumnCount != columnCount)
                throw new DimensionMismatchException(
                    DimensionType.Column, "output", DimensionType.Column);

            this.BackwardTransform(input.Storage, output.Storage);
        }

        /// <summary>
        /// Performs a backward transformation for a complex array in place.
        /// </summary>
        /// <param name="input">The input array.</param>
        /// <remarks>
        /// <para>This method assumes that input and output values are represented
        /// in memory in column-major order.</para>
        /// </remarks>
        public void BackwardTransformInPlace(DenseMatrix<Complex<T>> input)
        {
            if (input == null)
                throw new ArgumentNullException("input");
            int rowCount = this.GetLength(0), columnCount = this.GetLength(1);
            if (input.RowCount != rowCount)
                throw new DimensionMismatchException(
                    DimensionType.Row, "input", DimensionType.Row);
            if (input.ColumnCount != columnCount)
                throw new DimensionMismatchException(
                    DimensionType.Column, "input", DimensionType.Column);

            this.BackwardTransformInPlace(input.Storage);
        }

        /// <summary>
        /// Performs a forward transformation for a real array.
        /// </summary>
        /// <param name="input">The input array.</param>
        /// <returns>The output array.</returns>
        public ComplexConjugateSignalMatrix<T> ForwardTransform(Matrix<T> input)
        {
            // The result is sized from the input, so a mismatch with the transform's own size
            // surfaces as a DimensionMismatchException from the dense overload.
            if (input == null)
                throw new ArgumentNullException("input");

            var result = new ComplexConjugateSignalMatrix<T>(
                input.RowCount, input.ColumnCount);
            ForwardTransform(input, result);
            return result;
        }

        /// <summary>
        /// Performs a forward transformation for a real array, writing the result into the given output array.
        /// </summary>
        /// <param name="input">The input array.</param>
        /// <param name="output">The output array.</param>
        public void ForwardTransform(Matrix<T> input, Matrix<Complex<T>> output)
        {
            // TwoSided requires an output with as many rows as the input.
            ForwardTransform(input, output, RealFftFormat.TwoSided);
        }

        /// <summary>
        /// Performs a forward transformation for a real matrix, writing the result into the given output matrix in
        /// the specified format.
        /// </summary>
        /// <param name="input">The input matrix.</param>
        /// <param name="output">The output matrix.</param>
        /// <param name="outputFormat">The format defining the shape of the output matrix.</param>
        public void ForwardTransform(
            Matrix<T> input, Matrix<Complex<T>> output, RealFftFormat outputFormat)
        {
            // Real-to-complex transforms are only meaningful when the transform was created for
            // time-domain input.
            if (Domain != FftDomain.TimeDomain)
                throw new InvalidOperationException();

            if (input == null)
                throw new ArgumentNullException("input");
            if (output == null)
                throw new ArgumentNullException("output");
            if (outputFormat == RealFftFormat.TwoSided)
            {
                if (output.RowCount != input.RowCount)
                    throw Error.OutputMustMatchInputLength("input", "output");
            }
            else if (outputFormat == RealFftFormat.OneSided || outputFormat == RealFftFormat.OneSidedRaw)
            {
                // One-sided formats keep only the non-negative frequencies along the first
                // dimension: for 8 input rows the output must have 8 / 2 + 1 = 5 rows, and for 7
                // rows it must have 4.
                if (output.RowCount != input.RowCount / 2 + 1)
                    throw Error.OutputMustMatchInputLength("input", "output");
            }
            else
                throw new ArgumentOutOfRangeException("outputFormat");

            // Commit runs after argument checks so that invalid calls leave the transform
            // unchanged.
            Commit();

            var inputStorage = input.AsDenseMatrix();
            var complexOutput = output as ComplexConjugateSignalMatrix<T>;
            DenseMatrix<Complex<T>> denseComplexOutput = null;
            // Any output that is not already a conjugate-symmetric matrix is wrapped or replaced
            // by one, since the core transform only writes that layout.
            if (complexOutput == null)
            {
                // Only a two-sided output has the rows and columns of the stored half; a one-sided
                // output keeps the first rows instead and gets them copied below.
                if (outputFormat == RealFftFormat.TwoSided)
                    denseComplexOutput = output as DenseMatrix<Complex<T>>;
                if (denseComplexOutput != null)
                {
                    // Wrapping a dense output lets the transform write straight into the caller's
                    // storage when the wrapper shares it.
                    complexOutput = new ComplexConjugateSignalMatrix<T>(
                        input.RowCount, input.ColumnCount, denseComplexOutput);
                }
                else
                {
                    complexOutput = new ComplexConjugateSignalMatrix<T>(
                        input.RowCount, input.ColumnCount);
                }
            }

            ForwardTransform(inputStorage, complexOutput);

            if (denseComplexOutput != null)
            {
                // If the wrapper ended up with its own buffer, the result must be copied back
                // before any reshaping of the caller's matrix.
                if (denseComplexOutput.Storage.Values != complexOutput.InternalMatrix.Values)
                {
                    complexOutput.CopyTo(denseComplexOutput);
                }
                if (outputFormat == RealFftFormat.TwoSided)
                {
                    // Expands the stored half into the full two-sided spectrum in the caller's
                    // storage.
                    complexOutput.MakeFullInPlace(denseComplexOutput.Storage);
                }
                else if (outputFormat == RealFftFormat.OneSided)
                {
                    // Rows 1 through (n - 1) / 2 have a mirrored partner that the one-sided form
                    // drops, so they are doubled to keep their energy; row 0, and row n / 2 when n
                    // is even, have no partner. For n = 8 rows 1 to 3 are doubled, for n = 7 rows
                    // 1 to 3.
                    int lastRow = (input.RowCount - 1) / 2;
                    denseComplexOutput.GetSubmatrix(1, lastRow, 0, input.ColumnCount - 1)
                        .MultiplyInPlace(Operations<Complex<T>>.FromInt32(2));
                }
            }
            else if (!ReferenceEquals(output, complexOutput))
            {
                if (outputFormat == RealFftFormat.TwoSided)
                {
                    complexOutput.CopyTo(output);
                }
                else
                {
                    // One-sided outputs receive rows 0 to n / 2, matching the row count checked
                    // above; OneSided values are doubled on rows 1 to (n - 1) / 2.
                    for (int i = 0; i <= complexOutput.RowCount / 2; i++)
                    {
                        complexOutput.GetRow(i).CopyTo(output.GetRow(i));
                    }
                    if (outputFormat == RealFftFormat.OneSided)
                        for (int i = 1; i <= (input.RowCount - 1) / 2; i++)
                            output.GetRow(i).MultiplyInPlace(Operations<Complex<T>>.FromInt32(2));
                }
            }
        }

        /// <summary>
        /// Performs a forward transformation for a complex matrix, writing the result into the given output matrix.
        /// </summary>
        /// <param name="input">The input matrix.</param>
        /// <param name="output">On return, contains the output matrix.</param>
        public void ForwardTransform(Matrix<Complex<T>> input, Matrix<Complex<T>> output)
        {
            if (input == null)
                throw new ArgumentNullException("input");
            if (output == null)
                throw new ArgumentNullException("output");

            // Non-dense outputs get a dense scratch matrix that is copied back after the
            // transform.
            var denseOutput = output as DenseMatrix<Complex<T>> ??
                Matrix.Create<Complex<T>>(output.RowCount, output.ColumnCount);

            ForwardTransform(input.AsDenseMatrix(), denseOutput);
            if (!ReferenceEquals(output, denseOutput))
            {
                denseOutput.CopyTo(output);
            }
        }

        /// <summary>
        /// Performs a forward transformation for a complex array.
        /// </summary>
        /// <param name="input">The input array.</param>
        /// <returns>The transformed signal.</returns>
        public DenseMatrix<Complex<T>> ForwardTransform(Matrix<Complex<T>> input)
        {
            if (input == null)
                throw new ArgumentNullException("input");

            var result = Matrix.Create<Complex<T>>(input.RowCount, input.ColumnCount);
            ForwardTransform(input.AsDenseMatrix(), result);
            return result;
        }

        /// <summary>
        /// Performs a forward transformation in place.
        /// </summary>
        /// <param name="input">The input array.</param>
        public void ForwardTransformInPlace(Matrix<Complex<T>> input)
        {
            if (input == null)
                throw new ArgumentNullException("input");

            var denseInput = input.AsDenseMatrix();
            ForwardTransformInPlace(denseInput);
            if (!ReferenceEquals(input, denseInput))
            {
                denseInput.CopyTo(input);
            }
        }

        /// <summary>
        /// Performs a backward transformation for a complex matrix, producing a real matrix.
        /// </summary>
        /// <param name="input">The input matrix.</param>
        /// <param name="output">On return, contains the output matrix.</param>
        /// <param name="outputFormat">The format defining the shape of the input matrix.</param>
        public void BackwardTransform(Matrix<Complex<T>> input, Matrix<T> output, RealFftFormat outputFormat)
        {
            if (Domain != FftDomain.TimeDomain)
                throw new InvalidOperationException();
            if (input == null)
                throw new ArgumentNullException("input");
            if (output == null)
                throw new ArgumentNullException("output");
            if (outputFormat == RealFftFormat.TwoSided)
            {
                if (output.RowCount != input.RowCount)
                    throw Error.OutputMustMatchInputLength("input", "output");
            }
            else if (outputFormat == RealFftFormat.OneSided || outputFormat == RealFftFormat.OneSidedRaw)
            {
                // The check is reversed relative to the forward transform: here the input is the
                // half spectrum and the output carries the full row count.
                if (input.RowCount != output.RowCount / 2 + 1)
                    throw Error.OutputMustMatchInputLength("input", "output");
            }
            else
                throw new ArgumentOutOfRangeException("outputFormat");

            Commit();

            var denseOutput = output.AsDenseMatrix();
            var complexInput = input as ComplexConjugateSignalMatrix<T>;
            DenseMatrix<Complex<T>> denseComplexInput = null;
            if (complexInput == null)
            {
                denseComplexInput = input as DenseMatrix<Complex<T>>;
                if (denseComplexInput != null)
                {
                    complexInput = new ComplexConjugateSignalMatrix<T>(
                        output.RowCount, output.ColumnCount, denseComplexInput);
                }
                else
                {
                    complexInput = new ComplexConjugateSignalMatrix<T>(
                        output.RowCount, output.ColumnCount, input.ToDenseMatrix());
                }
            }

            // Undoes the doubling applied by the forward OneSided format before inverting, on the
            // same rows 1 to (n - 1) / 2.
            if (outputFormat == RealFftFormat.OneSided)
            {
                int lastRow = (output.RowCount - 1) / 2;
                complexInput
                    .GetSubmatrix(1, lastRow, 0, output.ColumnCount - 1)
                    .DivideInPlace(Operations<Complex<T>>.FromInt32(2));
            }

            BackwardTransform(complexInput, denseOutput);

            // When the input wrapper shares storage with the caller's dense matrix, the halving
            // above changed the caller's data, so it is doubled back to restore it.
            if (outputFormat == RealFftFormat.OneSided && input is DenseMatrix<Complex<T>>)
            {
                int lastRow = (output.RowCount - 1) / 2;
                complexInput.GetSubmatrix(1, lastRow, 0, output.ColumnCount - 1)
                    .MultiplyInPlace(Operations<Complex<T>>.FromInt32(2));
            }

            if (!ReferenceEquals(output, denseOutput))
            {
                denseOutput.CopyTo(output);
            }
        }

        /// <summary>
        /// Performs a backward transformation for a complex matrix, producing a real matrix.
        /// </summary>
        /// <param name="input">The input matrix.</param>
        /// <param name="output">On return, contains the output matrix.</param>
        public void BackwardTransform(Matrix<Complex<T>> input, Matrix<T> output)
        {
            if (Domain != FftDomain.TimeDomain)
                throw new InvalidOperationException();
            if (input == null)
                throw new ArgumentNullException("input");
            if (output == null)
                throw new ArgumentNullException("output");

            Commit();

            var denseOutput = output as DenseMatrix<T> ??
                Matrix.Create<T>(output.RowCount, output.ColumnCount);

            var complexInput = input as ComplexConjugateSignalMatrix<T>;
            DenseMatrix<Complex<T>> denseComplexInput = null;
            if (complexInput == null)
            {
                denseComplexInput = input as DenseMatrix<Complex<T>>;
                // Storage can be shared only when it starts at offset 0 and is tightly packed; any
                // other layout is copied.
                if (denseComplexInput != null && 
                        denseComplexInput.Storage.Offset == 0 &&
                        denseComplexInput.Storage.LeadingDimension == denseComplexInput.RowCount)
                {
                    complexInput = new ComplexConjugateSignalMatrix<T>(input.RowCount, input.ColumnCount, denseComplexInput);
                }
                else
                {
                    // Only columns 0 to ColumnCount / 2 are copied, since the remaining columns are
                    // implied by conjugate symmetry.
                    complexInput = new ComplexConjugateSignalMatrix<T>(
                        input.RowCount,
                        input.ColumnCount,
                        input.GetSubmatrix(0, input.RowCount - 1, 0, input.ColumnCount / 2).ToDenseMatrix());
                }
            }

            BackwardTransform(complexInput, denseOutput);

            if (!ReferenceEquals(output, denseOutput))
            {
                denseOutput.CopyTo(output);
            }
        }

        /// <summary>
        /// Performs a backward transformation for a complex matrix, producing a real matrix.
        /// </summary>
        /// <param name="input">The input matrix.</param>
        /// <returns>The output matrix.</returns>
        public DenseMatrix<T> BackwardTransform(ComplexConjugateSignalMatrix<T> input)
        {
            if (Domain != FftDomain.TimeDomain)
                throw new InvalidOperationException();
            if (input == null)
                throw new ArgumentNullException("input");

            Commit();

            var result = Matrix.Create<T>(input.RowCount, input.ColumnCount);

            var denseComplexInput = input;
            if (denseComplexInput == null)
            {
                denseComplexInput = new ComplexConjugateSignalMatrix<T>(
                    input.RowCount,
                    input.ColumnCount,
                    input.GetSubmatrix(0, input.RowCount / 2, 0, input.ColumnCount - 1).ToDenseMatrix());
            }

            BackwardTransform(denseComplexInput, result);

            return result;
        }

        /// <summary>
        /// Performs a backward transformation for a complex matrix.
        /// </summary>
        /// <param name="input">The input matrix.</param>
        /// <param name="output">On return, contains the output matrix.</param>
        public void BackwardTransform(Matrix<Complex<T>> input, Matrix<Complex<T>> output)
        {
            if (input == null)
                throw new ArgumentNullException("input");
            if (output == null)
                throw new ArgumentNullException("output");

            var denseOutput = output as DenseMatrix<Complex<T>> ??
                Matrix.Create<Complex<T>>(output.RowCount, output.ColumnCount);

            // AsDenseMatrix may return a copy, so the input is never relied on to change.
            BackwardTransform(input.AsDenseMatrix(), denseOutput);
            if (!ReferenceEquals(output, denseOutput))
            {
                denseOutput.CopyTo(output);
            }
        }

        /// <summary>
        /// Performs a backward transformation for a complex matrix, producing a complex matrix.
        /// </summary>
        /// <param name="input">The input matrix.</param>
        /// <returns>The output matrix.</returns>
        public DenseMatrix<Complex<T>> BackwardTransform(Matrix<Complex<T>> input)
        {
            if (input == null)
                throw new ArgumentNullException("input");

            var result = Matrix.Create<Complex<T>>(input.RowCount, input.ColumnCount);
            BackwardTransform(input.AsDenseMatrix(), result);
            return result;
        }

        /// <summary>
        /// Performs a backward transformation for a complex matrix in place.
        /// </summary>
        /// <param name="input">The input matrix.</param>
        public void BackwardTransformInPlace(Matrix<Complex<T>> input)
        {
            if (input == null)
                throw new ArgumentNullException("input");

            // When input is not dense, the transform runs on a dense copy and the result is
            // written back afterwards.
            var denseInput = input.AsDenseMatrix();
            BackwardTransformInPlace(denseInput);
            if (!ReferenceEquals(input, denseInput))
            {
                denseInput.CopyTo(input);
            }
        }
    }
}
