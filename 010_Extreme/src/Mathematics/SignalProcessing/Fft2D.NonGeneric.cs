/*
 * An abstract two-dimensional FFT over doubles, with concrete instances supplied by
 * CoreImplementations.Fft as either real-complex or complex-complex transforms. Subclasses
 * implement six primitives on raw Array2D storage, and everything else here is layered adapters
 * around them. The conversion layer rejects nulls, requires every matrix to match GetLength(0) by
 * GetLength(1) exactly, and passes storage straight through. The high-level layer accepts general
 * matrices, wraps or copies them into dense or half-spectrum (ComplexConjugateSignalMatrix) form,
 * and copies results back when a temporary was needed. Real transforms also check the domain, call
 * Commit after argument checks, and offer two-sided and one-sided spectrum layouts.
 */
#region Using directives

using System;
using Extreme.Collections;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Complex;

#endregion

namespace Extreme.Mathematics.SignalProcessing
{
    /// <summary>
    /// Represents a class that performs a 2D FFT transformation.
    /// </summary>
    public abstract class Fft2D : FftBase<double>
    {
        #region Public methods

        /// <summary>
        /// Computes the discrete forward Fourier transform if this instance is set up for real-complex transformation.
        /// </summary>
        /// <param name="input">Real input data.</param>
        /// <param name="output">Transform results.</param>
        public abstract void ForwardTransform(Array2D<double> input, Array2D<DoubleComplex> output);
        /// <summary>
        /// Computes the discrete forward Fourier transform if the instance is set up for complex-complex transformation.
        /// </summary>
        /// <param name="input">Complex input data.</param>
        /// <param name="output">Transform results.</param>
        public abstract void ForwardTransform(Array2D<DoubleComplex> input, Array2D<DoubleComplex> output);

        /// <summary>
        /// Primitive used by the checked ForwardTransformInPlace(ComplexDenseMatrix) overload; the
        /// result replaces the contents of input.
        /// </summary>
        public abstract void ForwardTransformInPlace(Array2D<DoubleComplex> input);

        /// <summary>
        /// Real-output inverse primitive, reached from the checked overload that takes a
        /// ComplexConjugateSignalMatrix and a DenseMatrix, which passes the half-spectrum's
        /// underlying storage.
        /// </summary>
        public abstract void BackwardTransform(Array2D<DoubleComplex> input, Array2D<double> output);

        public abstract void BackwardTransform(Array2D<DoubleComplex> input, Array2D<DoubleComplex> output);

        /// <summary>
        /// In-place inverse primitive; the result replaces the contents of input.
        /// </summary>
        public abstract void BackwardTransformInPlace(Array2D<DoubleComplex> input);

        #endregion

        #region Protected constructors
        
        /// <summary>
        /// The domain and both dimensions go to FftBase; the conversion methods below compare
        /// matrix sizes against GetLength(0) and GetLength(1).
        /// </summary>
        protected Fft2D(FftDomain domain, int rowCount, int columnCount)
            : base(domain, rowCount, columnCount) { }

        #endregion

        #region Public static methods

        /// <summary>
        /// Delegates construction to CoreImplementations.Fft; the instance it returns is what
        /// callers use for real-input transforms.
        /// </summary>
        public static Fft2D CreateReal(int rowCount, int columnCount)
        {
            return CoreImplementations.Fft.Create2DRealFft(rowCount, columnCount);
        }

        public static Fft2D CreateComplex(int rowCount, int columnCount)
        {
            return CoreImplementations.Fft.Create2DComplexFft(rowCount, columnCount);
        }

        #endregion

        #region Public methods

        #region Conversions

        /// <summary>
        /// Both matrices must have exactly the transform's logical size, even the half-spectrum
        /// output; the output's UnderlyingStorage, not the wrapper, is what the primitive fills.
        /// </summary>
        public void ForwardTransform(DenseMatrix input, ComplexConjugateSignalMatrix output)
        {
            if (ReferenceEquals(input, null))
                throw new ArgumentNullException("input");
            if (ReferenceEquals(output, null))
                throw new ArgumentNullException("output");

            int rowCount = GetLength(0);
            int columnCount = GetLength(1);

            if (input.RowCount != rowCount)
                throw new DimensionMismatchException(DimensionType.Row, "input", DimensionType.Row);
            if (input.ColumnCount != columnCount)
                throw new DimensionMismatchException(DimensionType.Column, "input", DimensionType.Column);
            if (output.RowCount != rowCount)
                throw new DimensionMismatchException(DimensionType.Row, "output", DimensionType.Row);
            if (output.ColumnCount != columnCount)
                throw new DimensionMismatchException(DimensionType.Column, "output", DimensionType.Column);

            // Row checks come before column checks, so a matrix wrong in both dimensions reports
            // the row mismatch.
            ForwardTransform(input.Storage, output.UnderlyingStorage);
        }

        /// <summary>
        /// Same checks as the real overload, but both sides are full complex dense storage.
        /// </summary>
        public void ForwardTransform(ComplexDenseMatrix input, ComplexDenseMatrix output)
        {
            if (ReferenceEquals(input, null))
                throw new ArgumentNullException("input");
            if (ReferenceEquals(output, null))
                throw new ArgumentNullException("output");

            int rowCount = GetLength(0);
            int columnCount = GetLength(1);

            if (input.RowCount != rowCount)
                throw new DimensionMismatchException(DimensionType.Row, "input", DimensionType.Row);
            if (input.ColumnCount != columnCount)
                throw new DimensionMismatchException(DimensionType.Column, "input", DimensionType.Column);
            if (output.RowCount != rowCount)
                throw new DimensionMismatchException(DimensionType.Row, "output", DimensionType.Row);
            if (output.ColumnCount != columnCount)
                throw new DimensionMismatchException(DimensionType.Column, "output", DimensionType.Column);

            ForwardTransform(input.Storage, output.Storage);
        }

        public void ForwardTransformInPlace(ComplexDenseMatrix input)
        {
            if (ReferenceEquals(input, null))
                throw new ArgumentNullException("input");

            int rowCount = GetLength(0);
            int columnCount = GetLength(1);

            if (input.RowCount != rowCount)
                throw new DimensionMismatchException(DimensionType.Row, "input", DimensionType.Row);
            if (input.ColumnCount != columnCount)
                throw new DimensionMismatchException(DimensionType.Column, "input", DimensionType.Column);

            ForwardTransformInPlace(input.Storage);
        }

        /// <summary>
        /// Mirror of the real forward conversion: the half-spectrum's underlying storage is read
        /// and the dense real matrix receives the result.
        /// </summary>
        public void BackwardTransform(ComplexConjugateSignalMatrix input, DenseMatrix output)
        {
            if (ReferenceEquals(input, null))
                throw new ArgumentNullException("input");
            if (ReferenceEquals(output, null))
                throw new ArgumentNullException("output");

            int rowCount = GetLength(0);
            int columnCount = GetLength(1);

            if (input.RowCount != rowCount)
                throw new DimensionMismatchException(DimensionType.Row, "input", DimensionType.Row);
            if (input.ColumnCount != columnCount)
                throw new DimensionMismatchException(DimensionType.Column, "input", DimensionType.Column);
            if (output.RowCount != rowCount)
                throw new DimensionMismatchException(DimensionType.Row, "output", DimensionType.Row);
            if (output.ColumnCount != columnCount)
                throw new DimensionMismatchException(DimensionType.Column, "output", DimensionType.Column);

            BackwardTransform(input.UnderlyingStorage, output.Storage);
        }

        public void BackwardTransform(ComplexDenseMatrix input, ComplexDenseMatrix output)
        {
            if (ReferenceEquals(input, null))
                throw new ArgumentNullException("input");
            if (ReferenceEquals(output, null))
                throw new ArgumentNullException("output");

            int rowCount = GetLength(0);
            int columnCount = GetLength(1);

            if (input.RowCount != rowCount)
                throw new DimensionMismatchException(DimensionType.Row, "input", DimensionType.Row);
            if (input.ColumnCount != columnCount)
                throw new DimensionMismatchException(DimensionType.Column, "input", DimensionType.Column);
            if (output.RowCount != rowCount)
                throw new DimensionMismatchException(DimensionType.Row, "output", DimensionType.Row);
            if (output.ColumnCount != columnCount)
                throw new DimensionMismatchException(DimensionType.Column, "output", DimensionType.Column);

            BackwardTransform(input.Storage, output.Storage);
        }

        public void BackwardTransformInPlace(ComplexDenseMatrix input)
        {
            if (ReferenceEquals(input, null))
                throw new ArgumentNullException("input");

            int rowCount = GetLength(0);
            int columnCount = GetLength(1);

            if (input.RowCount != rowCount)
                throw new DimensionMismatchException(DimensionType.Row, "input", DimensionType.Row);
            if (input.ColumnCount != columnCount)
                throw new DimensionMismatchException(DimensionType.Column, "input", DimensionType.Column);
            
            BackwardTransformInPlace(input.Storage);
        }

        #endregion

        #region High-level interface

        /// <summary>
        /// Allocates a half-spectrum matrix with the input's full dimensions and fills it through
        /// the two-sided path, since the cast selects the ForwardTransform(Matrix, ComplexMatrix)
        /// overload.
        /// </summary>
        public ComplexConjugateSignalMatrix ForwardTransform(Matrix input)
        {
            if (ReferenceEquals(input, null))
                throw new ArgumentNullException("input");

            var output = new ComplexConjugateSignalMatrix(
                input.RowCount, input.ColumnCount);

            ForwardTransform(input, (ComplexMatrix)output);

            return output;
        }

        /// <summary>
        /// For TwoSided the output must have as many rows as the input; for OneSided and
        /// OneSidedRaw it needs RowCount / 2 + 1 rows, e.g. 8 input rows need 5 output rows and 7
        /// need 4. Any other format value throws ArgumentOutOfRangeException.
        /// </summary>
        public void ForwardTransform(Matrix input, ComplexMatrix output,
            RealFftFormat outputFormat)
        {
            if (Domain != FftDomain.RealComplex)
                throw new InvalidOperationException(
                    ExceptionMessages.DomainIsNotRealComplex);

            if (ReferenceEquals(input, null))
                throw new ArgumentNullException("input");
            if (ReferenceEquals(output, null))
                throw new ArgumentNullException("output");

            if (outputFormat == RealFftFormat.TwoSided)
            {
                if (output.RowCount != input.RowCount)
                    throw new DimensionMismatchException("input", "output");
            }
            else if (outputFormat == RealFftFormat.OneSided
                || outputFormat == RealFftFormat.OneSidedRaw)
            {
                if (output.RowCount != input.RowCount / 2 + 1)
                    throw new DimensionMismatchException("input", "output");
            }
            else
            {
                throw new ArgumentOutOfRangeException("outputFormat");
            }

            // Commit runs only after every argument check, so a rejected call throws before it is
            // reached.
            Commit();

            var realInput = input.AsDenseMatrix();

            // A half-spectrum output is written directly; any other output type gets a wrapper or
            // a temporary below.
            var complexOutput = output as ComplexConjugateSignalMatrix;

            ComplexDenseMatrix outputStorage = null;
            // A ComplexDenseMatrix output has its storage wrapped so the transform can write into
            // it, and other complex matrices get a fresh half-spectrum temporary with the input's
            // dimensions.
            if (ReferenceEquals(complexOutput, null))
            {
                outputStorage = output as ComplexDenseMatrix;
                if (ReferenceEquals(outputStorage, null))
                    complexOutput = new ComplexConjugateSignalMatrix(
                        input.RowCount, input.ColumnCount);
                else
                    complexOutput = new ComplexConjugateSignalMatrix(
                        input.RowCount, input.ColumnCount, outputStorage);
            }

            // realInput and the half-spectrum wrapper go to the checked dense overload, which
            // again requires both to match the transform's size.
            ForwardTransform(realInput, complexOutput);

            if (!ReferenceEquals(outputStorage, null))
            {
                // If the wrapper ended up on a different values array than the caller's storage,
                // the result is copied over before any format adjustment is applied.
                if (outputStorage.Storage.Values !=
                    complexOutput.UnderlyingStorage.Values)
                    complexOutput.CopyTo(outputStorage);
                // OneSided doubles rows 1 through (RowCount - 1) / 2 and leaves row 0 alone; with
                // 8 input rows that is rows 1 to 3, so row 4 stays unscaled, and with 7 rows it is
                // also rows 1 to 3. OneSidedRaw skips the scaling.
                if (outputFormat == RealFftFormat.TwoSided)
                    complexOutput.WH(outputStorage.Storage);
                else if (outputFormat == RealFftFormat.OneSided)
                    outputStorage.GetSubmatrix(1, (input.RowCount-1)/2, 0, input.ColumnCount-1).Multiply((DoubleComplex)2);
            }
            else if (!ReferenceEquals(output, complexOutput))
            {
                if (outputFormat == RealFftFormat.TwoSided)
                    complexOutput.CopyTo(output);
                else
                {
                    // For one-sided formats only rows 0 through rows / 2 are copied, matching the
                    // RowCount / 2 + 1 rows checked earlier; e.g. rows = 8 copies rows 0 to 4.
                    int rows = complexOutput.RowCount;
                    for (int i = 0; i <= rows/2; i++)
                        complexOutput.GetRow(i).CopyTo(output.GetRow(i));
                    if (outputFormat == RealFftFormat.OneSided)
                        output.GetSubmatrix(1, (rows-1)/2, 0, output.ColumnCount-1).Multiply((DoubleComplex)2);
                }
            }
        }

        /// <summary>
        /// The default layout is TwoSided, so output must have the same row count as input.
        /// </summary>
        public void ForwardTransform(Matrix input, ComplexMatrix output)
        {
            ForwardTransform(input, output, RealFftFormat.TwoSided);
        }

        /// <summary>
        /// A complex output that is not a ComplexDenseMatrix receives its result through a dense
        /// temporary of its own size, copied back at the end.
        /// </summary>
        public void ForwardTransform(ComplexMatrix input,
            ComplexMatrix output)
        {
            if (ReferenceEquals(input, null))
                throw new ArgumentNullException("input");
            if (ReferenceEquals(output, null))
                throw new ArgumentNullException("output");

            var complexOutput = output as ComplexDenseMatrix;
            if (ReferenceEquals(complexOutput, null))
                complexOutput = new ComplexDenseMatrix(
                    output.RowCount, output.ColumnCount);

            ForwardTransform(input.AsDenseMatrix(), complexOutput);
            
            if (!ReferenceEquals(output, complexOutput))
                complexOutput.CopyTo(output);
        }

        /// <summary>
        /// Allocates a dense result with the input's dimensions; the checked overload then requires
        /// those to equal the transform's size.
        /// </summary>
        public ComplexDenseMatrix ForwardTransform(ComplexMatrix input)
        {
            if (ReferenceEquals(input, null))
                throw new ArgumentNullException("input");

            var output = new ComplexDenseMatrix(
                input.RowCount, input.ColumnCount);

            ForwardTransform(input.AsDenseMatrix(), output);

            return output;
        }

        /// <summary>
        /// If AsDenseMatrix returned a different object, the transform ran on that copy, so the
        /// result is written back to keep the in-place contract.
        /// </summary>
        public void ForwardTransformInPlace(ComplexMatrix input)
        {
            if (ReferenceEquals(input, null))
                throw new ArgumentNullException("input");

            var denseMatrix = input.AsDenseMatrix();

            ForwardTransformInPlace(denseMatrix);

            if (!ReferenceEquals(input, denseMatrix))
                denseMatrix.CopyTo(input);
        }

        /// <summary>
        /// OneSided and OneSidedRaw require input.RowCount == output.RowCount / 2 + 1, e.g. 6
        /// output rows need 4 input rows; TwoSided requires equal row counts.
        /// </summary>
        public void BackwardTransform(ComplexMatrix input, Matrix output,
            RealFftFormat outputFormat)
        {
            if (Domain != FftDomain.RealComplex)
                throw new InvalidOperationException(
                    ExceptionMessages.DomainIsNotRealComplex);

            if (ReferenceEquals(input, null))
                throw new ArgumentNullException("input");
            if (ReferenceEquals(output, null))
                throw new ArgumentNullException("output");

            if (outputFormat == RealFftFormat.TwoSided)
            {
                if (output.RowCount != input.RowCount)
                    throw new DimensionMismatchException("input", "output");
            }
            else if (outputFormat == RealFftFormat.OneSided || outputFormat == RealFftFormat.OneSidedRaw)
            {
                if (input.RowCount != output.RowCount / 2 + 1)
                    throw new DimensionMismatchException("input", "output");
            }
            else
            {
                throw new ArgumentOutOfRangeException("outputFormat");
            }

            Commit();

            var denseOutput = output.AsDenseMatrix();

            // A ComplexDenseMatrix input has its storage wrapped and is therefore changed by the
            // scaling below; any other non-half-spectrum input is first copied with ToDenseMatrix.
            var complexInput = input as ComplexConjugateSignalMatrix;

            ComplexDenseMatrix inputStorage = null;
            if (ReferenceEquals(complexInput, null))
            {
                inputStorage = input as ComplexDenseMatrix;
                if (ReferenceEquals(inputStorage, null))
                    complexInput = new ComplexConjugateSignalMatrix(
                        output.RowCount, output.ColumnCount, input.ToDenseMatrix());
                else
                    complexInput = new ComplexConjugateSignalMatrix(
                        output.RowCount, output.ColumnCount, inputStorage);
            }
            // Halving rows 1 through (output.RowCount - 1) / 2 reverses the doubling that the
            // one-sided forward format applies, e.g. rows 1 to 2 when output has 6 rows.
            if (outputFormat == RealFftFormat.OneSided)
                complexInput.GetSubmatrix(1, (output.RowCount - 1)/2, 0, output.ColumnCount - 1).Multiply((DoubleComplex)0.5);

            BackwardTransform(complexInput, denseOutput);

            // The scaling is undone only when the wrapper shares the caller's data, either a
            // half-spectrum input itself or a wrapped ComplexDenseMatrix; a ToDenseMatrix copy is
            // discarded, so it is left as is.
            if ((outputFormat == RealFftFormat.OneSided) && (input is ComplexDenseMatrix || input is ComplexConjugateSignalMatrix))
                complexInput.GetSubmatrix(1, (output.RowCount - 1)/2, 0, output.ColumnCount - 1).Multiply((DoubleComplex)2);

            // denseOutput came from AsDenseMatrix; when that is a separate object, the real result
            // is copied back into the caller's matrix.
            if (!ReferenceEquals(output, denseOutput))
                denseOutput.CopyTo(output);
        }

        /// <summary>
        /// Inverse real transform that accepts either a half-spectrum matrix or a general complex
        /// matrix, of which only the first half of the columns is read. No explicit size check is done
        /// here; the dense overloads perform it.
        /// </summary>
        public void BackwardTransform(ComplexMatrix input, Matrix output)
        {
            if (Domain != FftDomain.RealComplex)
                throw new InvalidOperationException(
                    ExceptionMessages.DomainIsNotRealComplex);

            if (ReferenceEquals(input, null))
                throw new ArgumentNullException("input");
            if (ReferenceEquals(output, null))
                throw new ArgumentNullException("output");


            Commit();

            // Unlike the format-aware overload, a non-dense output gets a new matrix from
            // Matrix.Create, with the result copied back at the end.
            var denseOutput = output as DenseMatrix;
            if (ReferenceEquals(denseOutput, null))
                denseOutput = Matrix.Create(output.RowCount, output.ColumnCount);

            var complexInput = input as ComplexConjugateSignalMatrix;

            ComplexDenseMatrix inputStorage = null;
            if (ReferenceEquals(complexInput, null))
            {
                inputStorage = input as ComplexDenseMatrix;
                var comp = inputStorage as IComplexStorage;
                // The half-spectrum wrapper can reuse the caller's storage only when it starts at
                // offset 0 with unit stride. Otherwise the first ColumnCount/2 + 1 columns are copied
                // into a fresh dense matrix, so the caller's matrix is never changed here.
                if (ReferenceEquals(inputStorage, null) ||
                    comp.StorageOffset != 0 || comp.StorageIncrement != 1)
                    complexInput = new ComplexConjugateSignalMatrix(
                        input.RowCount, input.ColumnCount,
                        input.GetSubmatrix(0, input.RowCount-1, 0, input.ColumnCount/2).ToDenseMatrix());
                else
                    complexInput = new ComplexConjugateSignalMatrix(
                        input.RowCount, input.ColumnCount, inputStorage);
            }

            BackwardTransform(complexInput, denseOutput);

            if (!ReferenceEquals(output, denseOutput))
                denseOutput.CopyTo(output);
        }

        /// <summary>
        /// Allocates a real matrix from the half-spectrum's logical dimensions, so the result has
        /// the size of the original signal rather than of the stored half.
        /// </summary>
        public DenseMatrix BackwardTransform(ComplexConjugateSignalMatrix input)
        {
            if (Domain != FftDomain.RealComplex)
                throw new InvalidOperationException(
                    ExceptionMessages.DomainIsNotRealComplex);

            if (ReferenceEquals(input, null))
                throw new ArgumentNullException("input");

            Commit();

            var denseOutput = Matrix.Create(
                input.RowCount, input.ColumnCount);

            var complexInput = input;

            BackwardTransform(complexInput, denseOutput);

            return denseOutput;
        }

        /// <summary>
        /// Complex-to-complex inverse: non-dense outputs get a dense temporary that is copied back,
        /// just as the forward complex overload does.
        /// </summary>
        public void BackwardTransform(ComplexMatrix input,
            ComplexMatrix output)
        {
            if (ReferenceEquals(input, null))
                throw new ArgumentNullException("input");
            if (ReferenceEquals(output, null))
                throw new ArgumentNullException("output");

            var complexOutput = output as ComplexDenseMatrix;
            if (ReferenceEquals(complexOutput, null))
                complexOutput = new ComplexDenseMatrix(
                    output.RowCount, output.ColumnCount);

            BackwardTransform(input.AsDenseMatrix(), complexOutput);

            if (!ReferenceEquals(output, complexOutput))
                complexOutput.CopyTo(output);
        }

        /// <summary>
        /// Returns a new dense matrix sized like the input; the checked overload rejects it unless
        /// that size equals the transform's.
        /// </summary>
        public ComplexDenseMatrix BackwardTransform(ComplexMatrix input)
        {
            if (ReferenceEquals(input, null))
                throw new ArgumentNullException("input");

            var output = new ComplexDenseMatrix(
                input.RowCount, input.ColumnCount);

            BackwardTransform(input.AsDenseMatrix(), output);

            return output;
        }

        /// <summary>
        /// Works like ForwardTransformInPlace(ComplexMatrix): the result is copied back whenever
        /// AsDenseMatrix produced a separate object.
        /// </summary>
        public void BackwardTransformInPlace(ComplexMatrix input)
        {
            if (ReferenceEquals(input, null))
                throw new ArgumentNullException("input");

            var denseMatrix = input.AsDenseMatrix();

            BackwardTransformInPlace(denseMatrix);

            if (!ReferenceEquals(input, denseMatrix))
                denseMatrix.CopyTo(input);
        }

        #endregion

        #endregion
    }
}
