/*
 * Defines the abstract contract for two-dimensional FFT plans over element type T, and the
 * overloads that adapt matrix types to it. The factory methods obtain a concrete plan from
 * CoreImplementations<T>.Fft, and the abstract Array2D overloads do the actual transforms. The
 * DenseMatrix and ComplexConjugateSignalMatrix overloads check nulls and check that dimensions
 * match the plan's GetLength(0) and GetLength(1). They then pass the raw Storage or
 * RightHermitianPart arrays down. The general Matrix overloads route their arguments into those
 * dense forms, using temporaries when needed and copying results back. The real-valued paths also
 * handle the TwoSided, OneSided and OneSidedRaw layouts: they choose row counts and scale the
 * interior rows by 2.
 */
using System;
using Extreme.Collections;
using Extreme.Mathematics.Generic.LinearAlgebra;
using Extreme.Mathematics.SignalProcessing;

namespace Extreme.Mathematics.Generic.SignalProcessing
{
    /// <summary>
    /// Defines methods for computing fast Fourier transforms and their
    /// inverses.
    /// </summary>
    public abstract class Fft2D<T> : FftBase<T>
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Fft2D{T}" /> class.
        /// </summary>
        protected Fft2D(
            FftDomain domain,
            int rowCount, int columnCount)
            : base(domain, rowCount, columnCount)
        {

        }

        #endregion

        #region Factory methods

        /// <summary>
        /// Creates a new <b>Fft2D{T}</b> instance for real-valued transforms.
        /// </summary>
        /// <param name="rowCount">The number of rows.</param>
        /// <param name="columnCount">The number of columns.</param>
        /// <returns>
        /// An <b>Fft2D{T}</b> instance configured for the given dimensions.
        /// </returns>
        public static Fft2D<T> CreateReal(int rowCount, int columnCount)
        {
            // The concrete plan type comes from the provider registered for T in
            // CoreImplementations<T>; this class only defines the operations such a plan must
            // support.
            return CoreImplementations<T>.Fft.Create2DRealFft(
                rowCount, columnCount);
        }

        /// <summary>
        /// Creates a new <b>Fft2D{T}</b> instance for complex-valued
        /// transforms.
        /// </summary>
        /// <param name="rowCount">The number of rows.</param>
        /// <param name="columnCount">The number of columns.</param>
        /// <returns>
        /// An <b>Fft2D{T}</b> instance configured for the given dimensions.
        /// </returns>
        public static Fft2D<T> CreateComplex(int rowCount, int columnCount)
        {
            // Same delegation as CreateReal, but asks the provider for a complex-to-complex plan
            // of the given size.
            return CoreImplementations<T>.Fft.Create2DComplexFft(
                rowCount, columnCount);
        }

        #endregion

        #region Abstract methods

        /// <summary>
        /// Computes the forward Fourier transform of a two-dimensional array.
        /// </summary>
        /// <param name="input">The input array.</param>
        /// <param name="output">The output array.</param>
        public abstract void ForwardTransform(Array2D<T> input, Array2D<Complex<T>> output);

        /// <summary>
        /// Computes the forward Fourier transform of a two-dimensional array.
        /// </summary>
        /// <param name="input">The input array.</param>
        /// <param name="output">The output array.</param>
        /// <remarks>
        /// This method does not perform in-place computations in the strict
        /// sense, however input and output arrays may <i>overlap</i>, i.e. be
        /// slices of the same underlying storage.
        /// </remarks>
        public abstract void ForwardTransform(Array2D<Complex<T>> input, Array2D<Complex<T>> output);

        /// <summary>
        /// Computes the forward Fourier transform of a two-dimensional array
        /// in-place.
        /// </summary>
        /// <param name="input">The input array.</param>
        public abstract void ForwardTransformInPlace(Array2D<Complex<T>> input);

        /// <summary>
        /// Computes the backward transform for Hermite-symmetric complex input.
        /// </summary>
        /// <param name="input">The input array.</param>
        /// <param name="output">The output array.</param>
        public abstract void BackwardTransform(Array2D<Complex<T>> input, Array2D<T> output);

        /// <summary>
        /// Computes the backward transform of complex input.
        /// </summary>
        /// <param name="input">The input array.</param>
        /// <param name="output">The output array.</param>
        public abstract void BackwardTransform(Array2D<Complex<T>> input, Array2D<Complex<T>> output);

        /// <summary>
        /// Computes the backward transform of complex input in-place.
        /// </summary>
        /// <param name="input">The input array.</param>
        public abstract void BackwardTransformInPlace(Array2D<Complex<T>> input);



        #endregion

        #region Convenience methods

        #region Forward transforms with linear algebra matrices

        /// <summary>
        /// Computes the forward Fourier transform of real-valued data.
        /// </summary>
        /// <param name="input">The input data.</param>
        /// <param name="output">The output data.</param>
        public void ForwardTransform(DenseMatrix<T> input, ComplexConjugateSignalMatrix<T> output)
        {
            #region Require

            // Null checks run before the dimension checks, so a null argument raises
            // ArgumentNullException instead of failing on RowCount.
            if (object.ReferenceEquals(input, null))
            {
                throw new ArgumentNullException(nameof(input));
            }

            if (object.ReferenceEquals(output, null))
            {
                throw new ArgumentNullException(nameof(output));
            }

            // Dimension 0 of the plan is compared with RowCount and dimension 1 with ColumnCount,
            // so both matrices must match the plan exactly; a plan built for 8 rows and 6 columns
            // rejects a 6x8 input.
            Int32 rowCount = GetLength(0);
            Int32 colCount = GetLength(1);

            if (input.RowCount != rowCount)
            {
                // The exception reports which operand and which dimension disagreed with the plan.
                throw new DimensionMismatchException(
                    DimensionType.Row, nameof(input), DimensionType.Row);
            }

            if (input.ColumnCount != colCount)
            {
                throw new DimensionMismatchException(
                    DimensionType.Column, nameof(input), DimensionType.Column);
            }

            if (output.RowCount != rowCount)
            {
                throw new DimensionMismatchException(
                    DimensionType.Row, nameof(output), DimensionType.Row);
            }

            if (output.ColumnCount != colCount)
            {
                throw new DimensionMismatchException(
                    DimensionType.Column, nameof(output), DimensionType.Column);
            }
            #endregion

            // Only RightHermitianPart is passed as output, so the transform writes just the stored
            // half of the spectrum; the remaining half is implied by conjugate symmetry.
            ForwardTransform(input.Storage, output.RightHermitianPart);
        }

        /// <summary>
        /// Computes the forward Fourier transform of complex-valued data.
        /// </summary>
        /// <param name="input">The input data.</param>
        /// <param name="output">The output data.</param>
        public void ForwardTransform(
            DenseMatrix<Complex<T>> input, DenseMatrix<Complex<T>> output)
        {
            #region Require

            if (object.ReferenceEquals(input, null))
            {
                throw new ArgumentNullException(nameof(input));
            }

            if (object.ReferenceEquals(output, null))
            {
                throw new ArgumentNullException(nameof(output));
            }

            Int32 rowCount = GetLength(0);
            Int32 colCount = GetLength(1);

            if (input.RowCount != rowCount)
            {
                throw new DimensionMismatchException(
                    DimensionType.Row, nameof(input), DimensionType.Row);
            }

            if (input.ColumnCount != colCount)
            {
                throw new DimensionMismatchException(
                    DimensionType.Column, nameof(input), DimensionType.Column);
            }

            if (output.RowCount != rowCount)
            {
                throw new DimensionMismatchException(
                    DimensionType.Row, nameof(output), DimensionType.Row);
            }

            if (output.ColumnCount != colCount)
            {
                throw new DimensionMismatchException(
                    DimensionType.Column, nameof(output), DimensionType.Column);
            }
            #endregion

            // Both matrices are unwrapped to their Array2D storage; the abstract overload allows
            // these to overlap within the same underlying buffer.
            ForwardTransform(input.Storage, output.Storage);
        }

        /// <summary>
        /// Computes the forward Fourier transform of complex-valued data
        /// in-place.
        /// </summary>
        /// <param name="input">The input data.</param>
        public void ForwardTransformInPlace(DenseMatrix<Complex<T>> input)
        {
            #region Require

            // A single matrix serves as both source and destination, so only its own shape is
            // validated against the plan.
            if (object.ReferenceEquals(input, null))
            {
                throw new ArgumentNullException(nameof(input));
            }

            Int32 rowCount = GetLength(0);
            Int32 colCount = GetLength(1);

            if (input.RowCount != rowCount)
            {
                throw new DimensionMismatchException(
                    DimensionType.Row, nameof(input), DimensionType.Row);
            }

            if (input.ColumnCount != colCount)
            {
                throw new DimensionMismatchException(
                    DimensionType.Column, nameof(input), DimensionType.Column);
            }
            #endregion

            // The transform overwrites the matrix's storage, so the caller's matrix holds the
            // spectrum afterwards.
            ForwardTransformInPlace(input.Storage);
        }

        #endregion

        #region Backward transform with linear algebra matrices

        /// <summary>
        /// Computes the inverse Fourier transform of real-valued data.
        /// </summary>
        /// <param name="input">The input data.</param>
        /// <param name="output">The output data.</param>
        public void BackwardTransform(ComplexConjugateSignalMatrix<T> input, DenseMatrix<T> output)
        {
            #region Require

            // Mirrors the real forward overload in reverse: a conjugate-symmetric spectrum is the
            // input and a real dense matrix receives the result.
            if (object.ReferenceEquals(input, null))
            {
                throw new ArgumentNullException(nameof(input));
            }

            if (object.ReferenceEquals(output, null))
            {
                throw new ArgumentNullException(nameof(output));
            }

            Int32 rowCount = GetLength(0);
            Int32 colCount = GetLength(1);

            // RowCount and ColumnCount of the conjugate-symmetric input are its full logical size,
            // not the size of the half it stores, so they are compared directly with the plan.
            if (input.RowCount != rowCount)
            {
                throw new DimensionMismatchException(
                    DimensionType.Row, nameof(input), DimensionType.Row);
            }

            if (input.ColumnCount != colCount)
            {
                throw new DimensionMismatchException(
                    DimensionType.Column, nameof(input), DimensionType.Column);
            }

            if (output.RowCount != rowCount)
            {
                throw new DimensionMismatchException(
                    DimensionType.Row, nameof(output), DimensionType.Row);
            }

            if (output.ColumnCount != colCount)
            {
                throw new DimensionMismatchException(
                    DimensionType.Column, nameof(output), DimensionType.Column);
            }
            #endregion

            // Only the stored half of the spectrum is read; the real output implies the rest by
            // symmetry.
            BackwardTransform(input.RightHermitianPart, output.Storage);
        }

        /// <summary>
        /// Computes the inverse Fourier transform of complex-valued data.
        /// </summary>
        /// <param name="input">The input data.</param>
        /// <param name="output">The output data.</param>
        public void BackwardTransform(
            DenseMatrix<Complex<T>> input, DenseMatrix<Complex<T>> output)
        {
            #region Require

            // Same validation pattern as the complex forward overload, applied before the backward
            // transform.
            if (object.ReferenceEquals(input, null))
            {
                throw new ArgumentNullException(nameof(input));
            }

            if (object.ReferenceEquals(output, null))
            {
                throw new ArgumentNullException(nameof(output));
            }

            Int32 rowCount = GetLength(0);
            Int32 colCount = GetLength(1);

            if (input.RowCount != rowCount)
            {
                throw new DimensionMismatchException(
                    DimensionType.Row, nameof(input), DimensionType.Row);
            }

            if (input.ColumnCount != colCount)
            {
                throw new DimensionMismatchException(
                    DimensionType.Column, nameof(input), DimensionType.Column);
            }

            if (output.RowCount != rowCount)
            {
                throw new DimensionMismatchException(
                    DimensionType.Row, nameof(output), DimensionType.Row);
            }

            if (output.ColumnCount != colCount)
            {
                throw new DimensionMismatchException(
                    DimensionType.Column, nameof(output), DimensionType.Column);
            }
            #endregion

            // Both arguments are reduced to their raw storage before the abstract complex backward
            // transform runs.
            BackwardTransform(input.Storage, output.Storage);
        }

        /// <summary>
        /// Computes the inverse Fourier transform of complex-valued data in-place.
        /// </summary>
        /// <param name="input">The input data.</param>
        public void BackwardTransformInPlace(DenseMatrix<Complex<T>> input)
        {
            #region Require

            // The in-place inverse validates only the single matrix it will overwrite.
            if (object.ReferenceEquals(input, null))
            {
                throw new ArgumentNullException(nameof(input));
            }

            Int32 rowCount = GetLength(0);
            Int32 colCount = GetLength(1);

            if (input.RowCount != rowCount)
            {
                throw new DimensionMismatchException(
                    DimensionType.Row, nameof(input), DimensionType.Row);
            }

            if (input.ColumnCount != colCount)
            {
                throw new DimensionMismatchException(
                    DimensionType.Column, nameof(input), DimensionType.Column);
            }
            #endregion

            // The spatial-domain result replaces the spectrum in the caller's matrix.
            BackwardTransformInPlace(input.Storage);
        }

        #endregion

        #region Methods for general matrices

        #region Forward transforms

        /// <summary>
        /// Computes the Fourier transform of a real-valued array.
        /// </summary>
        /// <param name="input">The input array.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="input"/> is null.</exception>
        public ComplexConjugateSignalMatrix<T> ForwardTransform(Matrix<T> input)
        {
            #region Require

            // Only null is checked here; the plan's dimensions are checked later by the
            // DenseMatrix overload.
            if (object.ReferenceEquals(input, null))
            {
                throw new ArgumentNullException(nameof(input));
            }
            #endregion

            // The result is sized from the input, so a mismatch with the plan surfaces later as a
            // DimensionMismatchException from the DenseMatrix overload.
            var output = new ComplexConjugateSignalMatrix<T>(input.RowCount, input.ColumnCount);
            // The cast selects the (Matrix<T>, Matrix<Complex<T>>) overload, which uses TwoSided;
            // there output is already a ComplexConjugateSignalMatrix, so it is written directly
            // and no copy follows.
            ForwardTransform(input, (Matrix<Complex<T>>)output);
            return output;
        }

        /// <summary>
        /// Computes the Fourier transform of a real-valued data set.
        /// </summary>
        /// <param name="input">The input data set.</param>
        /// <param name="output">The output data set.</param>
        /// <param name="outputFormat"> The format of the result.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="input"/> is null.<br />
        /// -or- <br />
        /// <paramref name="output"/> is null.
        /// </exception>
        public void ForwardTransform(
            Matrix<T> input, Matrix<Complex<T>> output, RealFftFormat outputFormat)
        {
            #region Check fft domain

            // The domain check comes before the null checks, so calling this on a complex plan
            // throws even when the arguments are null.
            var isDomainRight = Domain == FftDomain.RealValued;

            if (!isDomainRight)
            {
                ThrowHelper.ThrowFftNotRealValued();
            }

            #endregion

            #region Require

            if (object.ReferenceEquals(input, null))
            {
                throw new ArgumentNullException(nameof(input));
            }

            if (object.ReferenceEquals(output, null))
            {
                throw new ArgumentNullException(nameof(output));
            }

            // Only row counts are checked against the input here. TwoSided needs the same number
            // of rows, while the one-sided formats need input.RowCount / 2 + 1, e.g. 5 rows for 8
            // input rows and 4 rows for 7. Columns are checked later against the plan.
            if (outputFormat == RealFftFormat.TwoSided)
            {
                if (output.RowCount != input.RowCount)
                {
                    ThrowHelper.ThrowDimensionMismatch(nameof(input), nameof(output));
                }
            }
            else if (outputFormat == RealFftFormat.OneSided ||
                outputFormat == RealFftFormat.OneSidedRaw)
            {
                if (output.RowCount != input.RowCount / 2 + 1)
                {
                    ThrowHelper.ThrowDimensionMismatch(nameof(input), nameof(output));
                }
            }
            else
            {
                // Any format value other than the three handled above is rejected before any work
                // is done.
                throw new ArgumentOutOfRangeException(nameof(outputFormat));
            }

            #endregion

            // Commit runs before any storage is read or written; each real-valued general overload
            // here calls it at this stage.
            Commit();

            // The DenseMatrix form is needed because the validated real overload accepts only
            // DenseMatrix<T>.
            var inputStorage = input.AsDenseMatrix();

            // Three cases for output. A ComplexConjugateSignalMatrix is used as is. A DenseMatrix
            // has its storage wrapped so the transform can write into it. Any other matrix gets a
            // fresh conjugate-symmetric buffer whose contents are copied over at the end.
            var uOutput = output as ComplexConjugateSignalMatrix<T>;
            DenseMatrix<Complex<T>> outputStorage = null;

            if (object.ReferenceEquals(uOutput, null))
            {
                outputStorage = output as DenseMatrix<Complex<T>>;

                if (!(object.ReferenceEquals(outputStorage, null)))
                {
                    // The wrapper is given the input's full logical size even though a one-sided
                    // outputStorage has only about half the rows; it describes the whole spectrum.
                    uOutput = new ComplexConjugateSignalMatrix<T>(input.RowCount, input.ColumnCount, outputStorage);
                }
                else
                {
                    uOutput = new ComplexConjugateSignalMatrix<T>(
                        input.RowCount, input.ColumnCount);
                }
            }

            // This dispatches to the DenseMatrix/ComplexConjugateSignalMatrix overload, which
            // checks both operands against the plan's dimensions.
            this.ForwardTransform(inputStorage, uOutput);

            if (!(object.ReferenceEquals(outputStorage, null)))
            {
                // Comparing the Values arrays tells whether the wrapper actually wrote into
                // outputStorage's buffer; if it used a separate buffer, the result must be copied
                // across.
                if (outputStorage.Storage.Values != uOutput.RightHermitianPart.Values)
                {
                    uOutput.CopyTo(outputStorage);

                }

                // For TwoSided, rows beyond the stored half are filled from the computed half by
                // conjugate symmetry, so every row of the output holds a value.
                if (outputFormat == RealFftFormat.TwoSided)
                {
                    uOutput.FillConjugateHalf(outputStorage.Storage);
                }
                else if (outputFormat == RealFftFormat.OneSided)
                {
                    // OneSided doubles rows 1 to (N - 1) / 2 of the N-row transform and leaves row
                    // 0 alone. For even N, row N / 2 is also left alone. With N = 8, rows 1 to 3
                    // are doubled and rows 0 and 4 are not; with N = 7, rows 1 to 3 of 0 to 3 are
                    // doubled. OneSidedRaw skips the scaling.
                    var factor = Operations<Complex<T>>.FromInt32(2);
                    var halfScaled = outputStorage.GetSubmatrix(
                        1, (input.RowCount - 1) / 2, 0, input.ColumnCount - 1).MultiplyInPlace(factor);
                }
            }
            else
            {
                // In this branch output is neither dense nor conjugate-symmetric, so uOutput is a
                // temporary, unless output was itself a ComplexConjugateSignalMatrix, in which
                // case nothing remains to do.
                if (!ReferenceEquals(output, uOutput))
                {
                    if (outputFormat == RealFftFormat.TwoSided)
                    {
                        // TwoSided copies the full logical matrix, so output receives every row,
                        // including the conjugate half.
                        uOutput.CopyTo(output);
                    }
                    else
                    {
                        var rowCount = uOutput.RowCount;
                        if (outputFormat == RealFftFormat.OneSided)
                        {
                            // The one-sided scaling is applied to the temporary before copying,
                            // using the same row range as the dense case: 1 to (rowCount - 1) / 2.
                            var factor = Operations<Complex<T>>.FromInt32(2);
                            var halfScaled = uOutput.GetSubmatrix(
                                1, (rowCount - 1) / 2, 0, input.ColumnCount - 1).MultiplyInPlace(factor);
                        }
                        // The inclusive bound copies rowCount / 2 + 1 rows, which is the row count
                        // validated for one-sided output; for 8 rows that is rows 0 to 4.
                        for (int i = 0; i <= rowCount / 2; i++)
                        {
                            uOutput.GetRow(i).CopyTo(output.GetRow(i));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Computes the Fourier transform of real-valued data.
        /// </summary>
        /// <param name="input">The input data.</param>
        /// <param name="output">The output data.</param>
        public void ForwardTransform(Matrix<T> input, Matrix<Complex<T>> output)
        {
            // Without an explicit format the full two-sided spectrum is produced, so output must
            // have as many rows as input.
            ForwardTransform(input, output, RealFftFormat.TwoSided);
        }

        /// <summary>
        /// Computes the Fourier transform of complex-valued data.
        /// </summary>
        /// <param name="input">The input data.</param>
        /// <param name="output">The output data.</param>
        public void ForwardTransform(Matrix<Complex<T>> input, Matrix<Complex<T>> output)
        {
            #region Require

            // Only nulls are checked here; the DenseMatrix overload reached below checks both
            // shapes against the plan.
            if (object.ReferenceEquals(input, null))
            {
                throw new ArgumentNullException(nameof(input));
            }

            if (object.ReferenceEquals(output, null))
            {
                throw new ArgumentNullException(nameof(output));
            }
            #endregion

            // A dense output is written directly. Any other matrix gets a temporary that is copied
            // into it after the transform.
            var outputStorage = output as DenseMatrix<Complex<T>>;

            if (object.ReferenceEquals(outputStorage, null))
            {
                outputStorage = new DenseMatrix<Complex<T>>(output.RowCount, output.ColumnCount);
            }

            // The DenseMatrix form of the input feeds the validated complex overload.
            ForwardTransform(input.AsDenseMatrix(), outputStorage);

            // The copy happens only when a temporary was used, so a dense output is never copied
            // onto itself.
            if (!(object.ReferenceEquals(output, outputStorage)))
            {
                outputStorage.CopyTo(output);
            }
        }

        /// <summary>
        /// Computes the Fourier transform of complex-valued data.
        /// </summary>
        /// <param name="input">The input data.</param>
        public DenseMatrix<Complex<T>> ForwardTransform(Matrix<Complex<T>> input)
        {
            #region Require

            // Returns a new dense result instead of writing into a caller-supplied matrix.
            if (object.ReferenceEquals(input, null))
            {
                throw new ArgumentNullException(nameof(input));
            }
            #endregion

            // The result is sized like the input; the DenseMatrix overload then checks that size
            // against the plan.
            var output = new DenseMatrix<Complex<T>>(input.RowCount, input.ColumnCount);

            ForwardTransform(input.AsDenseMatrix(), output);

            return output;
        }

        /// <summary>
        /// Computes the Fourier transform of complex data in-place.
        /// </summary>
        /// <param name="input">The input data.</param>
        public void ForwardTransformInPlace(Matrix<Complex<T>> input)
        {
            #region Require

            // In-place semantics are kept for any matrix type by transforming a dense form and
            // copying back when needed.
            if (object.ReferenceEquals(input, null))
            {
                throw new ArgumentNullException(nameof(input));
            }
            #endregion

            // AsDenseMatrix may return a different object than input; the transform runs on
            // whatever it returns.
            var inputStorage = input.AsDenseMatrix();

            ForwardTransformInPlace(inputStorage);

            #region Handle data copy

            // When the dense form is a separate object, the result is copied back so the caller's
            // matrix ends up holding the spectrum.
            if (!(object.ReferenceEquals(input, inputStorage)))
            {
                inputStorage.CopyTo(input);
            }

            #endregion


        }

        #endregion

        #region Backward transforms

        /// <summary>
        /// Computes the inverse Fourier transform of complex-valued data.
        /// </summary>
        /// <param name="input">The input data.</param>
        /// <param name="output">The output data.</param>
        /// <param name="outputFormat"> The format of the input data.</param>
        public void BackwardTransform(
            Matrix<Complex<T>> input, Matrix<T> output, RealFftFormat outputFormat)
        {
            #region Check fft domain

            // Despite its name, outputFormat here describes the layout of the complex input
            // spectrum; only real-valued plans are accepted.
            var isDomainRight = Domain == FftDomain.RealValued;

            if (!isDomainRight)
            {
                ThrowHelper.ThrowFftNotRealValued();
            }

            #endregion

            #region Require

            if (object.ReferenceEquals(input, null))
            {
                throw new ArgumentNullException(nameof(input));
            }

            if (object.ReferenceEquals(output, null))
            {
                throw new ArgumentNullException(nameof(output));
            }


            // The row check is reversed from the forward case. TwoSided needs equal row counts,
            // while the one-sided formats need input.RowCount == output.RowCount / 2 + 1, e.g. 5
            // input rows for 8 output rows.
            if (outputFormat == RealFftFormat.TwoSided)
            {
                if (output.RowCount != input.RowCount)
                {
                    ThrowHelper.ThrowDimensionMismatch(nameof(input), nameof(output));
                }
            }
            else if (outputFormat == RealFftFormat.OneSided ||
                outputFormat == RealFftFormat.OneSidedRaw)
            {
                if (input.RowCount != output.RowCount / 2 + 1)
                {
                    ThrowHelper.ThrowDimensionMismatch(nameof(input), nameof(output));
                }
            }
            else
            {
                throw new ArgumentOutOfRangeException(nameof(outputFormat));
            }

            #endregion

            // Commit runs before any storage is touched, as in the forward real overload.
            Commit();

            // The transform writes into this dense form; if it is a different object from output,
            // the result is copied back at the end.
            var outputStorage = output.AsDenseMatrix();

            // A conjugate-symmetric input is used directly. A dense input has its storage wrapped.
            // Otherwise rows 0 to output.RowCount / 2 are copied into a new dense matrix and
            // wrapped.
            var uInput = input as ComplexConjugateSignalMatrix<T>;
            DenseMatrix<Complex<T>> inputStorage = null;

            if (object.ReferenceEquals(uInput, null))
            {
                inputStorage = input as DenseMatrix<Complex<T>>;

                if (!(object.ReferenceEquals(inputStorage, null)))
                {
                    // The wrapper takes the output's dimensions because output gives the full
                    // logical size of the spectrum the input describes.
                    uInput = new ComplexConjugateSignalMatrix<T>(output.RowCount, output.ColumnCount, inputStorage);
                }
                else
                {
                    // For an 8-row output this copies rows 0 to 4, the five rows a one-sided
                    // spectrum holds.
                    uInput = new ComplexConjugateSignalMatrix<T>(
                        output.RowCount, output.ColumnCount,
                        input.GetSubmatrix(0, output.RowCount / 2, 0, output.ColumnCount - 1).ToDenseMatrix());
                }
            }

            // OneSided input carries doubled interior rows, so rows 1 to (N - 1) / 2 are halved to
            // restore the plain half-spectrum before inverting; N is the output row count.
            if (outputFormat == RealFftFormat.OneSided)
            {
                var scaled = uInput.GetSubmatrix(
                    1, (output.RowCount - 1) / 2, 0, output.ColumnCount - 1).DivideInPlace(Operations<Complex<T>>.FromInt32(2));

            }

            // This dispatches to the (ComplexConjugateSignalMatrix<T>, DenseMatrix<T>) overload,
            // which checks the logical sizes against the plan.
            BackwardTransform(uInput, outputStorage);

            if (outputFormat == RealFftFormat.OneSided)
            {
                // When the input is a DenseMatrix, the wrapper was built on its storage, so the
                // halving above is undone by doubling the same rows again.
                if (input is DenseMatrix<Complex<T>>)
                {
                    var factor = Operations<Complex<T>>.FromInt32(2);
                    var scaled = uInput.GetSubmatrix(
                        1, (output.RowCount - 1) / 2, 0, output.ColumnCount - 1).MultiplyInPlace(factor);
                }
            }

            // The copy occurs only when AsDenseMatrix returned a separate object.
            if (!(object.ReferenceEquals(output, outputStorage)))
            {
                outputStorage.CopyTo(output);
            }
        }

        /// <summary>
        /// Computes the inverse Fourier transform of Hermite-symmetric complex
        /// data.
        /// </summary>
        /// <param name="input">The input data.</param>
        /// <param name="output">The output data.</param>
        public void BackwardTransform(Matrix<Complex<T>> input, Matrix<T> output)
        {
            #region Check fft domain

            // This overload expects the input to have the full logical row count, not the
            // one-sided count.
            var isDomainRight = Domain == FftDomain.RealValued;

            if (!isDomainRight)
            {
                ThrowHelper.ThrowFftNotRealValued();
            }

            #endregion

            #region Require

            if (object.ReferenceEquals(input, null))
            {
                throw new ArgumentNullException(nameof(input));
            }

            if (object.ReferenceEquals(output, null))
            {
                throw new ArgumentNullException(nameof(output));
            }
            #endregion

            // Commit runs before the transform, as in the other real-valued overloads.
            Commit();

            // A dense output is written directly; otherwise a dense temporary is created and
            // copied back after the transform.
            var outputStorage = output as DenseMatrix<T>;

            if (object.ReferenceEquals(outputStorage, null))
            {
                outputStorage = Matrix<T>.Create(output.RowCount, output.ColumnCount);
            }

            // The input is adapted to a ComplexConjugateSignalMatrix, sized by the input's own
            // dimensions.
            var uInput = input as ComplexConjugateSignalMatrix<T>;
            DenseMatrix<Complex<T>> inputStorage = null;

            if (object.ReferenceEquals(uInput, null))
            {
                inputStorage = input as DenseMatrix<Complex<T>>;

                if (!(object.ReferenceEquals(inputStorage, null)))
                {
                    // The dense storage is wrapped directly only when it starts at offset 0 and
                    // its leading dimension equals its row count, so the columns lie back to back
                    // with no gaps. A slice of a larger matrix, for instance with leading
                    // dimension 10 and 8 rows, takes the copy path instead.
                    if ((inputStorage.Storage.Offset == 0 && inputStorage.Storage.LeadingDimension == inputStorage.RowCount))
                    {
                        uInput = new ComplexConjugateSignalMatrix<T>(input.RowCount, input.ColumnCount, inputStorage);
                    }
                    else
                    {
                        // This copies rows 0 to RowCount / 2, the stored half; for 8 rows that is
                        // rows 0 to 4.
                        uInput = new ComplexConjugateSignalMatrix<T>(input.RowCount, input.ColumnCount, input.GetSubmatrix(0, input.RowCount / 2, 0, input.ColumnCount - 1).ToDenseMatrix());
                    }
                }
                else
                {
                    // A non-dense input gets the same half-row copy, so only the stored half of
                    // the spectrum is read.
                    uInput = new ComplexConjugateSignalMatrix<T>(input.RowCount, input.ColumnCount, input.GetSubmatrix(0, input.RowCount / 2, 0, input.ColumnCount - 1).ToDenseMatrix());
                }
            }


            // The validated overload checks the wrapper's logical size and the dense output
            // against the plan.
            BackwardTransform(uInput, outputStorage);

            // The copy back runs only when a temporary was allocated for a non-dense output.
            if (!(object.ReferenceEquals(output, outputStorage)))
            {
                outputStorage.CopyTo(output);
            }
        }

        /// <summary>
        /// Computes the inverse Fourier transform of Hermite-symmetric complex
        /// data.
        /// </summary>
        /// <param name="input">The input data.</param>
        public DenseMatrix<T> BackwardTransform(ComplexConjugateSignalMatrix<T> input)
        {
            #region Check fft domain

            // The result is a new real matrix, so only the input needs checking.
            var isDomainRight = Domain == FftDomain.RealValued;

            if (!isDomainRight)
            {
                ThrowHelper.ThrowFftNotRealValued();
            }

            #endregion

            #region Require

            if (object.ReferenceEquals(input, null))
            {
                throw new ArgumentNullException(nameof(input));
            }
            #endregion

            // Commit runs before the output is allocated and the transform is performed.
            Commit();

            // The output takes the input's full logical size, which the DenseMatrix overload then
            // compares with the plan.
            var output = Matrix<T>.Create(input.RowCount, input.ColumnCount);

            var uInput = input;

            // With a ComplexConjugateSignalMatrix input and a dense output, this resolves to the
            // validated overload that reads only RightHermitianPart.
            BackwardTransform(uInput, output);

            return output;
        }

        /// <summary>
        /// Computes the inverse Fourier transform of complex-valued data.
        /// </summary>
        /// <param name="input">The input data.</param>
        /// <param name="output">The output data.</param>
        public void BackwardTransform(Matrix<Complex<T>> input, Matrix<Complex<T>> output)
        {
            #region Require

            // Only nulls are checked here; the plan's dimensions are enforced by the DenseMatrix
            // overload.
            if (object.ReferenceEquals(input, null))
            {
                throw new ArgumentNullException(nameof(input));
            }

            if (object.ReferenceEquals(output, null))
            {
                throw new ArgumentNullException(nameof(output));
            }
            #endregion

            // A dense output is used directly; any other matrix gets a temporary of its shape.
            var outputStorage = output as DenseMatrix<Complex<T>>;

            if (object.ReferenceEquals(outputStorage, null))
            {
                outputStorage = new DenseMatrix<Complex<T>>(output.RowCount, output.ColumnCount);
            }

            // The DenseMatrix form of the input feeds the validated complex backward overload.
            BackwardTransform(input.AsDenseMatrix(), outputStorage);

            // Results reach a non-dense output only through this copy.
            if (!(object.ReferenceEquals(output, outputStorage)))
            {
                outputStorage.CopyTo(output);
            }
        }

        /// <summary>
        /// Computes the inverse Fourier transform of complex-valued data.
        /// </summary>
        /// <param name="input">The input data.</param>
        public DenseMatrix<Complex<T>> BackwardTransform(Matrix<Complex<T>> input)
        {
            #region Require

            // Returns a new dense matrix holding the inverse transform.
            if (object.ReferenceEquals(input, null))
            {
                throw new ArgumentNullException(nameof(input));
            }
            #endregion

            // The result is sized like the input and is checked against the plan downstream.
            var output = new DenseMatrix<Complex<T>>(input.RowCount, input.ColumnCount);

            BackwardTransform(input.AsDenseMatrix(), output);

            return output;
        }

        /// <summary>
        /// Computes the inverse Fourier transform of complex-valued data in-place.
        /// </summary>
        /// <param name="input">The input data.</param>
        public void BackwardTransformInPlace(Matrix<Complex<T>> input)
        {
            #region Require

            if (object.ReferenceEquals(input, null))
            {
                throw new ArgumentNullException(nameof(input));
            }
            #endregion

            // The dense form may be a separate object; the inverse is computed there first.
            var inputStorage = input.AsDenseMatrix();

            BackwardTransformInPlace(inputStorage);

            // If the dense form was a separate object, the result is copied back so the caller's
            // matrix is transformed in place.
            if (!(object.ReferenceEquals(input, inputStorage)))
            {
                inputStorage.CopyTo(input);
            }
        }
        #endregion
        #endregion

        #endregion
    }

}
